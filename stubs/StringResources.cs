// Stand-in for the hidden string table of the evdaro library. The real table hides its texts;
// this one decodes nothing and hands back the number it is given, as text ("10654").
internal static class StringResources
{
    public static string blj(int id) => id.ToString();

    public static string GetString(int id) => id.ToString();

    public static string Get(int id) => id.ToString();
}
