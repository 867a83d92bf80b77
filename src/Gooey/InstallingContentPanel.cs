/*
 * Progress screen for the download and then the install. SetDownloadProgress moves the bar by the
 * downloaded fraction and shows sizes, with an optional speed. Setting FinishedDownloading to true
 * resets the bar and shows an installing message. OnInstallPercentUpdated then drives the bar from
 * a 0–100 percentage.
 */
using System;
using System.Windows.Controls;
using Daybreak.Gooey;
using Daybreak.Win32;

namespace Dawn.Gooey
{
    public class InstallingContentPanel : ContentPanel
    {
        /// <summary>
        /// A field initializer, so it is read once when the panel is constructed.
        /// </summary>
        private String SecondsAbbriviation =  fb.t("s", ctx:
            "abbreviation for 'second'. This will be used to display download speed and will be preceeded by a measure of data size, e.g. '10 MB / s'");

        public InstallingContentPanel(long totalDownloadBytes)
        {
            // This value is fixed for the panel's lifetime and is the divisor for every download
            // progress update.
            TotalBytes = totalDownloadBytes;

            TitleBlock = new TitleTextBlock(OrphanStrings.InstallTitle);
            Children.Add(TitleBlock);

            ProgressBar = new SleekProgressBar();
            Children.Add(ProgressBar);

            StatusBlock = new TextBlock {Style = Daybreak.Gooey.Assets.ProgressStatusTextStyle()};
            Children.Add(StatusBlock);
        }

        private SleekProgressBar ProgressBar { get; }
        private TextBlock TitleBlock { get; }
        private TextBlock StatusBlock { get; }

        private long TotalBytes { get; }

        public void SetDownloadProgress(long bytesDownloaded, long? bytesPerSecond)
        {
            // The cast to double keeps the division fractional. Integer division would give 0 for
            // any partial download. For example, 250 of 1000 bytes gives 0.25.
            ProgressBar.ProgressValue = (double) bytesDownloaded / TotalBytes;

            // Shows downloaded and total sizes, such as "250 MB / 1 GB".
            string text = Shlwapi.FormatByteSize(bytesDownloaded) + " / " + Shlwapi.FormatByteSize(TotalBytes);
            if (bytesPerSecond != null)
            {
                // The speed is appended only when a value is supplied, producing text such as "...
                // ⋅ 10 MB / s".
                text += " ⋅ " + Shlwapi.FormatByteSize((long) bytesPerSecond) + " / " + SecondsAbbriviation;
            }

            StatusBlock.Text = text;
        }

        public bool FinishedDownloading
        {
            set
            {
                // Assigning false does nothing. True resets the bar to 0 and swaps in the
                // installing text.
                if (value)
                {
                    ProgressBar.ProgressValue = 0;
                    StatusBlock.Text = fb.t("Installing…",
                        ctx:
                        "Brief status text on the 'finished downloading, now installing Oculus software and drivers' screen, displayed below an indeterminate progressbar."
                    );
                }
            }
        }

        public void OnInstallPercentUpdated(float percent)
        {
            // Divides by 100 to map percent onto the same 0–1 scale the download uses; for
            // example, 42.5 becomes 0.425.
            ProgressBar.ProgressValue = percent/100;
        }

        public override string HelpCenterUri => @"https://support.vendor.example/1829158827315721/";
        public override string AnalyticsWaterfallStep => @"install_download";
        public override string AnalyticsProgressionType => @"continue";
    }
}
