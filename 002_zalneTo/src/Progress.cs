namespace zalneTo
{
    /// <summary>
    /// Progress of a running evaluation. gui 1 is the desktop program, gui 2 an app export; each
    /// keeps its own last percentage. Whoever shows the progress sets abbrechen to ask the
    /// evaluation to stop at its next checkpoint.
    /// </summary>
    public static class Progress
    {
        public static int prozentDesktop;
        public static int prozentApp;
        public static bool abbrechen;

        public static void progress(int prozent, int gui)
        {
            if (gui == 2)
            {
                prozentApp = prozent;
            }
            else
            {
                prozentDesktop = prozent;
            }
        }

        public static bool cancelProgress()
        {
            return abbrechen;
        }
    }
}
