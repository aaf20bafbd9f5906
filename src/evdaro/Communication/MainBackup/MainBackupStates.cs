/*
 * Marks something as main, backup or neither, with None as the zero default.
 */
namespace evdaro.Communication.MainBackup
{
    public enum MainBackupStates
    {
        None,
        Main,
        Backup
    }
}
