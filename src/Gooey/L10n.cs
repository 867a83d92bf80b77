/*
 * Button words that several screens share, looked up again on each read so that they follow the
 * selected locale.
 */
namespace Dawn.Gooey
{
    public static class L10n
    {
        public static string Cancel => fb.t("Cancel", "Button label to go back without making changes.");

        public static string Exit => fb.t("Exit", "Button label to close the application.");

        public static string Next => fb.t("Next", "Button label to advance to the next screen.");

        public static string Quit => fb.t("Quit", "Button label to quit the application.");
    }
}
