// Stand-in for the UniPasteBoard clipboard plug-in: the clipboard is a string kept in memory.
public static class UniPasteBoard
{
    private static string ClipBoard = "";

    public static void SetClipBoardString(string text) { ClipBoard = text; }

    public static string GetClipBoardString() { return ClipBoard; }
}
