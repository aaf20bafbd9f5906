/*
 * Lists the states of an API call, declared in the order Waiting, Transmitting, Finished, Failed.
 */
namespace ValdeRix.Communication
{
    public enum ApiCallStatus
    {
        Waiting,
        Transmitting,
        Finished,
        Failed
    }
}
