// Stand-in for the UniClipboard plugin (the device's clipboard): there is no system clipboard here, so the text is
// kept in the process.
public static class UniClipboard
{
    private static string text;

    public static void SetText(string value)
    {
        text = value;
    }
}
