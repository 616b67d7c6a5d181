namespace aldeVio.PrinterBT.Enums
{
    public static class Cmd
    {
        public static readonly byte ESC = 27;    // Escape character.
        public static readonly byte GS = 29;    // Group separator.
    }

    /// <summary>
    /// These bytes follow GS to form the ESC/POS graphics commands GS ( L and GS 8 L.
    /// </summary>
    public static class Images
    {
        public static readonly byte ImageCmdParen = 40; // A parenthese.
        public static readonly byte ImageCmd8 = 56;  // An eight.
        public static readonly byte ImageCmdL = 76;  // A 'L'
    }


}
