/*
 * Runs the setup executable from start to finish. ActualMain takes a single-instance mutex, parses
 * flags and picks an Action by comparing the installed gestalt with this build's. It then hands
 * that Action to a controller whose Engage runs the WPF application loop with the setup window.
 * When the application starts, Start dispatches to one of the Start* flows. Each flow is an async
 * void chain that swaps panels in the window's MainPanel, awaits user input or background phases
 * run through SetupExecutor with a shared cancellation token, and mostly ends with CompleteSetup
 * and CloseWindow. The _setupCompleted and _setupSucceeded flags decide whether closing the window
 * prompts and which exit code Engage returns after waiting on outstanding setup and analytics
 * tasks.
 */
using System;
using System.Threading.Tasks;
using Daybreak.Core;
using Daybreak.Win32;
using ErrorPanel = Dawn.Gooey.ErrorPanel;
using Dawn.Gooey;
using Dawn.Setup;
using Dawn.Preflight;

namespace Dawn
{
    /// <summary>
    /// Orchestrates all actions performed by this executable, primarily:
    /// 
    ///  - installing or upgrading
    ///  - repairing or uninstalling an existing copy
    /// </summary>
    public class DawnController
    {
        /// <summary>
        /// The first four values have explicit numbers, and the last three follow on as 4, 5 and 6.
        /// Start maps each of those last three to an abort with a specific error panel instead of
        /// changing anything on disk.
        /// </summary>
        public enum Action
        {
            Install = 0,
            Uninstall = 1,
            Repair = 2,
            Upgrade = 3,
            FailOutdated,
            FailNothingToUninstall,
            SomethingWentHorriblyWrong,
        }

        /// <summary>
        /// Fixed at construction and read only by Start. When the user switches flow from the
        /// repair panel, the new action is recorded on _session.Action instead.
        /// </summary>
        private readonly Action _action;
        private readonly Flags _flags;
        private readonly DawnSession _session;

        private readonly System.Windows.Application _app;
        private readonly DawnWindow _window;
        private readonly System.Threading.CancellationTokenSource _cancellationTokenSource;
        private readonly System.Threading.CancellationToken _cancellationToken;

        /// <summary>
        /// Assigned only when the install or upgrade flow reaches its download stage, and null
        /// before that.
        /// </summary>
        private Downloader _downloader;        

        /// <summary>
        /// Engage turns this into the exit code (true gives 0, false gives 1) and passes it to
        /// session teardown. It is set only through CompleteSetup.
        /// </summary>
        private bool _setupSucceeded;
        /// <summary>
        /// While false, closing the window goes through a confirmation prompt and cleanup. It is
        /// set by CompleteSetup, by flows that end on an error panel, by the repair Cancel choice,
        /// and by a confirmed close.
        /// </summary>
        private bool _setupCompleted;        
        
        /// <summary>
        /// Requests initial ownership under a fixed name when the class is first used. The first
        /// process therefore holds the mutex, and ActualMain's zero-timeout WaitOne tells later
        /// instances that one is already running.
        /// </summary>
        private static readonly System.Threading.Mutex LaunchMutex = new System.Threading.Mutex(true, "bf3d508c-a364-493f-b5ca-2803d1b15cd5");

        /// <summary>
        /// Maps the flags and the installed version stamp to an action. The stamp is read from the
        /// current location and falls back to the legacy one; null means nothing is installed. A
        /// newer installed copy gives FailOutdated before any flag is examined. Example with this
        /// build at 6: installed 5 and no flags gives Upgrade; installed 6 and no flags gives
        /// Repair; installed 6 with the uninstall flag gives Uninstall; the repair flag with
        /// nothing installed gives SomethingWentHorriblyWrong.
        /// </summary>
        private static Action DetermineSetupAction(Flags flags)
        {
            var installedGestalt = Daybreak.Core.Constants.InstalledGestalt ?? Daybreak.Core.Constants.InstalledLegacyGestalt;
            if (installedGestalt > Constants.Gestalt)
            {
                return Action.FailOutdated;
            }

            // The repair flag is checked before the uninstall flag, so repair wins when both are
            // set.
            if (flags.RepairMode)
            {
                if (installedGestalt == null)
                {
                    return Action.SomethingWentHorriblyWrong;
                }
                return Action.Repair;
            }

            if (flags.UninstallMode)
            {
                if (installedGestalt == null)
                {
                    return Action.FailNothingToUninstall;
                }
                else if (installedGestalt <= Constants.Gestalt)
                {
                    return Action.Uninstall;
                }
            }
            else
            {
                if (installedGestalt == null)
                {
                    return Action.Install;
                }
                else if (installedGestalt < Constants.Gestalt)
                {
                    return Action.Upgrade;
                }
                else if (installedGestalt == Constants.Gestalt)
                {
                    // Running the same version again with no flags counts as a repair, so the
                    // already-installed choice panel appears instead of a fresh install.
                    return Action.Repair;
                }
            }
            return Action.SomethingWentHorriblyWrong;
        }

        /// <summary>
        /// Returns the process exit code: 1 when flag parsing fails or another instance holds the
        /// mutex, and otherwise whatever Engage returns. Logging, exception handling and
        /// certificate pinning are initialised first, so everything after them runs with those in
        /// place, including flag parsing.
        /// </summary>
        public static int ActualMain(string[] args)
        {
            Lumberjack.Initialise(Logging.CreateLogFile, "OculusSetup.log", "1.16.0.0");
            ExceptionHandler.Initialise();
            Daybreak.Net.CertificatePinner.Initialise();

            // Make sure we're at the head of the game.
            if (LaunchMutex.WaitOne(0, true))
            {
                // A null result signals a parse failure, and the process then exits with 1 without
                // creating any window.
                var flags = Flags.Parse(args);
                if (flags == null)
                {
                    return 1; // Failed to parse flags.
                }

                fb.InitializeFbt(flags);

                var action = DetermineSetupAction(flags);
                Lumberjack.Log(Lumberjack.Severity.Debug, $"Setup action:  {action}.");
                var controller = new DawnController(flags, action);
                int exitCode = controller.Engage();
                Lumberjack.Log(Lumberjack.Severity.Debug, $"Exiting with code {exitCode}.");
                return exitCode;
            }
            else
            {
                // Failed to acquire the mutex, so tell the main process instead.
                Lumberjack.Log(Lumberjack.Severity.Debug, "Unable to acquire mutex.");
                // A second instance opens no window of its own. It broadcasts the WmShowDawn
                // window message and exits with 1.
                WinMessages.BroadcastWindowMessage(Constants.Win32.WmShowDawn);
                return 1;
            }
        }
        
        /// <summary>
        /// Builds all shared state before any UI is shown: the session, analytics (which is given
        /// the session's networker), the log forwarding, the window and the Application. The
        /// Closing handler is attached here, so every close path, including CloseWindow, passes
        /// through OnWindowClosing.
        /// </summary>
        public DawnController(Flags flags, Action action)
        {
            _action = action;
            _flags = flags;
            _setupSucceeded = false;
            _setupCompleted = false;            
            _cancellationTokenSource = new System.Threading.CancellationTokenSource();
            // Every background phase and download in the flows receives this one token. It is
            // cancelled by a confirmed close and by a failed upgrade download.
            _cancellationToken = _cancellationTokenSource.Token;
            _session = new DawnSession(flags, action);
            DawnAnalytics.Initialise(flags, _session.Networker);
            
            // Forwards each log message of Info severity or above to analytics. It is
            // subscribed before any window work, so setup-time log lines are captured too.
            Lumberjack.WroteMessage += delegate(object s, Lumberjack.WroteMessageEventArgs a) {
                if (a.Severity >= Lumberjack.Severity.Info)
                {
                    DawnAnalytics.LogMessage(a.Message, a.Severity);
                }
            };
            
            _window = new DawnWindow()
            {
                Title = Gooey.OrphanStrings.WindowTitle
            };
            _window.Closing += OnWindowClosing;
            // Created last. Engage subscribes to its Startup event and runs it with this window.
            _app = new System.Windows.Application();
        }

        /// <summary>
        /// Records the final outcome. If a panel is showing at that moment, it is first reported to
        /// analytics as a waterfall step. After this call, closing the window no longer prompts.
        /// </summary>
        private void CompleteSetup(bool success)
        {
            var oldContent = _window.MainPanel.Content;
            if (oldContent != null)
            {
                DawnAnalytics.LogWaterfallStep(oldContent);
            }
            _setupCompleted = true;
            _setupSucceeded = success;
        }

        /// <summary>
        /// This event handler is async void, and only the part before the first await can affect
        /// the close. That is why Cancel is set before the dialog is shown. If the user confirms,
        /// the shared token is cancelled and pending setup and analytics work is awaited under a
        /// spinner, and then the application is shut down. If the user answers No, the window stays
        /// open and the running flow continues untouched.
        /// </summary>
        async void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_setupCompleted)
            {
                // We're done interacting, so just let the window close silently.
                return;
            }

            e.Cancel = true;  // Postpone this event because we have cleanup to run.
            if (System.Windows.MessageBox.Show(
                _window,
                Gooey.OrphanStrings.ExitConfirmationAlertBoxText,
                Gooey.OrphanStrings.ExitConfirmationAlertBoxTitle,
                System.Windows.MessageBoxButton.YesNo,
                System.Windows.MessageBoxImage.Asterisk) == System.Windows.MessageBoxResult.Yes)
            {
                // Set first so that any further close attempt during cleanup, including
                // CloseWindow calls from the flows, passes straight through instead of prompting
                // again.
                _setupCompleted = true;
                // Signals the token that was handed to every SetupExecutor phase and download
                // started by the flows.
                _cancellationTokenSource.Cancel();

                _window.MainPanel.Content = null;
                _window.MainPanel.IsSpinnerVisible = true;
                _window.MainPanel.StatusText = Gooey.OrphanStrings.StatusTexts.CleaningUp;
                DawnAnalytics.LogWaterfallStep("cancel", "continue");
                
                try
                {
                    // Cancellation surfacing from these tasks is expected on this path and is
                    // swallowed so that shutdown still happens.
                    await SetupExecutor.Completion();
                    await DawnAnalytics.Completion();
                }
                catch (OperationCanceledException)
                {
                }

                _window.MainPanel.IsSpinnerVisible = false;
                _window.MainPanel.StatusText = null;

                // Ends _app.Run inside Engage. Engage then returns 1, because reaching this prompt
                // means CompleteSetup was never called and _setupSucceeded is still false.
                System.Windows.Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Runs the UI until the application stops, then waits for outstanding work and tears down
        /// the session. It returns 0 only when some flow called CompleteSetup(true).
        /// </summary>
        public int Engage()
        {
            // This code needs to run in the Application's thread, so put it in a handler.
            _app.Startup += delegate(object s, System.Windows.StartupEventArgs a) { this.Start(); };
            // Blocks until the application shuts down, which happens either when the main window
            // closes or when OnWindowClosing calls Shutdown.
            _app.Run(_window);

            try
            {
                // Wait for async tasks to complete, i.e. sending telemetry and other miscellaneous cleanup.
                SetupExecutor.Completion().Wait();
                DawnAnalytics.Completion().Wait();
            }
            catch (AggregateException e)
            {
                // Marks every inner exception as handled so that none escapes Engage, and logs
                // only those that are not task cancellations.
                e.Handle(x => {
                    if (!(x is TaskCanceledException))
                    {
                        Lumberjack.Log(Lumberjack.Severity.Error, $"Uncaught setup task exception!{Environment.NewLine}{x}");
                    }
                    return true;
                });
            }
            
            // Runs only after the waits above, so teardown never overlaps a setup phase that is
            // still running.
            _session.Teardown(_setupSucceeded);
            
            if (!_setupSucceeded)
            {
                return 1;
            }
            return 0;
        }
        
        /// <summary>
        /// Starts the client from the session's support path through ShellExecuteDeprivileged. In
        /// unattended mode, the two-second wait blocks the calling UI thread.
        /// </summary>
        private void LaunchSkyline()
        {
            Shlobj.ShellExecuteDeprivileged(_session.GetSupportPath("oculus-client", "OculusClient.exe"), "", "", "");
            if (_flags.UnattendedMode)
            {
                System.Threading.Tasks.Task.Delay(2000).Wait();  // Ensure process gets created before we terminate (via window close).
            }
        }

        /// <summary>
        /// In unattended mode every wait returns immediately, so a flow can reach its end before
        /// the window has loaded. In that case the close is deferred to the Loaded event. Either
        /// way, the close passes through OnWindowClosing, which prompts unless _setupCompleted is
        /// set.
        /// </summary>
        private void CloseWindow()
        {
            if (_flags.UnattendedMode && !_window.IsLoaded)
            {
                _window.Loaded += delegate(object s, System.Windows.RoutedEventArgs a) { _window.Close();  };  // Can't close a window if it isn't displayed yet.
            }
            else
            {
                _window.Close();
            }
        }

        /// <summary>
        /// Picks the install-failure panel. A separate panel is used when the session flagged an
        /// anti-virus failure during the install phase.
        /// </summary>
        private ErrorPanel GetErrorPanel()
        {
            if(_session.AntiVirusFailureDetected)
            {
                return new Dawn.Gooey.InstallFailedAVErrorContent().GetPanel();
            }

            return new Dawn.Gooey.InstallFailedErrorContent().GetPanel();
        }

        /// <summary>
        /// Produces the panel's choice as an int. In unattended mode it completes immediately with
        /// the panel's DefaultChoice. Otherwise it completes on the first Choice event, and
        /// TrySetResult ignores later events, so repeated clicks cannot fault the task.
        /// </summary>
        private Task<int> WaitForUserChoice(ChoiceContentPanel panel)
        {
            if (_flags.UnattendedMode)
            {
                Lumberjack.Log(Lumberjack.Severity.Debug, $"Unattended mode -- not waiting for user interaction on {typeof(ContentPanel)}.");
                return Task.FromResult(panel.DefaultChoice);
            }
            else
            {
                var panelContinue = new TaskCompletionSource<int>();
                panel.Choice += delegate(object s, PanelChoiceArgs a) { panelContinue.TrySetResult(a.Choice); };
                return panelContinue.Task;
            }
        }

        /// <summary>
        /// Same pattern as WaitForUserChoice, but it waits for the Continue event and carries no
        /// value.
        /// </summary>
        private Task WaitForUserInteraction(ContentPanel panel)
        {
            if (_flags.UnattendedMode)
            {
                Lumberjack.Log(Lumberjack.Severity.Debug, $"Unattended mode -- not waiting for user interaction on {typeof(ContentPanel)}.");
                return Task.FromResult<object>(null);
            }
            else
            {
                var panelContinue = new TaskCompletionSource<object>();
                panel.Continue += delegate(object s, EventArgs a) { panelContinue.TrySetResult(null); };
                return panelContinue.Task;
            }
        }

        /// <summary>
        /// The central coordination logic for the installer.
        /// </summary>
        public void Start()
        {
            // Called from the Application's Startup event on the UI thread. The window may not
            // have loaded yet at this point, so most flows set their first panel from a Loaded
            // handler.
            switch (_action)
            {
                case Action.Install:
                    // A runtime-only repair request while nothing is installed is reported with
                    // the already-uninstalled panel instead of starting an install.
                    if (_flags.RepairRuntimeOnly)
                    {
                        StartAbort(new Dawn.Gooey.AlreadyUninstalledErrorContent().GetPanel());
                    }
                    else
                    {
                        StartInstall();
                    }
                    break;
                case Action.Uninstall:
                    StartUninstall();
                    break;
                case Action.Repair:
                    StartRepair();
                    break;
                case Action.Upgrade:
                    // abandonShip set to true selects the update confirmation panel. The repair
                    // choice in StartRepair reuses this same flow with false.
                    StartUpgrade(abandonShip: true);
                    break;
                case Action.FailOutdated:
                    StartAbort(new Dawn.Gooey.OutdatedInstallerErrorContent().GetPanel());
                    break;
                case Action.FailNothingToUninstall:
                    StartAbort(new Dawn.Gooey.AlreadyUninstalledErrorContent().GetPanel());
                    break;
                case Action.SomethingWentHorriblyWrong:
                    StartAbort(new Dawn.Gooey.UnknownErrorContent().GetPanel());
                    break;
            }
        }

        /// <summary>
        /// Shows the already-installed choice panel and branches on the user's answer. Uninstall
        /// and Repair update _session.Action and continue in the matching flow with the window
        /// already loaded. Launch records success and starts the client. Cancel marks the run done
        /// without CompleteSetup, so Engage returns 1.
        /// </summary>
        public async void StartRepair()
        {
            try
            {
                var choicePanel = new AlreadyInstalledContentPanel(_session.Flags.RepairRuntimeOnly);
                _window.Loaded += delegate (object sender, System.Windows.RoutedEventArgs eventArgs) { _window.MainPanel.Content = choicePanel; };

                switch ((AlreadyInstalledContentPanel.AlreadyInstalledChoices) await WaitForUserChoice(choicePanel))
                {
                    case AlreadyInstalledContentPanel.AlreadyInstalledChoices.Cancel:
                        // Set directly so the close below does not prompt, while _setupSucceeded
                        // stays false.
                        _setupCompleted = true;
                        CloseWindow();
                        break;
                    case AlreadyInstalledContentPanel.AlreadyInstalledChoices.Launch:
                        CompleteSetup(true);
                        LaunchSkyline();
                        CloseWindow();
                        break;
                    case AlreadyInstalledContentPanel.AlreadyInstalledChoices.Uninstall:
                        _session.Action = Action.Uninstall;
                        // Passes true because the window is already showing and its Loaded event
                        // has already fired. The confirmation panel must therefore be set
                        // directly.
                        StartUninstall(true);
                        break;
                    case AlreadyInstalledContentPanel.AlreadyInstalledChoices.Repair:
                        _session.Action = Action.Repair;
                        StartUpgrade(abandonShip: false);
                        break;
                }
            }
            catch (OperationCanceledException)
            {
                Lumberjack.Log(Lumberjack.Severity.Warning, "Update action cancelled.");
            }
        }

        /// <summary>
        /// Runs the upgrade or repair flow: confirm, await the preflight checks, uninstall the
        /// existing copy, obtain a downloader, download, install, finish, then launch the client.
        /// Each phase runs through SetupExecutor with the shared token, and the spinner and status
        /// text are shown only while a phase is being awaited. Unlike StartInstall, it passes true
        /// to RunChecks and has no terms or install-location step.
        /// </summary>
        public async void StartUpgrade(bool abandonShip)
        {
            try
            {
                PreflightCheck preflightResult = null;

                // Started before any panel appears, so the checks overlap the time the user spends
                // on the confirmation panel.
                var preflightChecksTask = SetupExecutor.Run(() => PreflightPhase.RunChecks(_session, _cancellationToken, true), _cancellationToken);

                ContentPanel confirmPanel;
                if (abandonShip)
                {
                    var updateConfirmPanel = new UpdateConfirmContentPanel();
                    // Cancel closes the window, which triggers the OnWindowClosing prompt because
                    // setup is not yet completed.
                    updateConfirmPanel.Cancel += delegate (object s, EventArgs a) { CloseWindow(); };
                    confirmPanel = updateConfirmPanel;
                }
                else
                {
                    var repairConfirmPanel = new RepairConfirmContentPanel();
                    repairConfirmPanel.Cancel += delegate (object s, EventArgs a) { CloseWindow(); };
                    confirmPanel = repairConfirmPanel;
                }
                _window.MainPanel.Content = confirmPanel;
                // The panel is set both now and on Loaded. When this flow comes from the repair
                // choice the window is already loaded and the direct assignment shows the panel;
                // for a direct upgrade, the handler shows it once the window appears.
                _window.Loaded += delegate (object sender, System.Windows.RoutedEventArgs eventArgs) { _window.MainPanel.Content = confirmPanel; };
                await WaitForUserInteraction(confirmPanel);
                _window.MainPanel.Content = null;

                _window.MainPanel.IsSpinnerVisible = true;
                _window.MainPanel.StatusText = Gooey.OrphanStrings.StatusTexts.VerifyingSystemSetup;
                
                await preflightChecksTask;   // Wait for full list of checks to complete.
                DawnAnalytics.LogWaterfallStep("install_verify_requirements", "auto");
                _window.MainPanel.IsSpinnerVisible = false;
                _window.MainPanel.StatusText = null;
                
                // A non-null result is a failing check. Its own ErrorPanel is shown and the run is
                // recorded as a failure before anything is removed.
                preflightResult = preflightChecksTask.Result;
                if (preflightResult != null)
                {
                    CompleteSetup(false);
                    ErrorPanel panel = preflightResult.ErrorPanel;
                    _window.MainPanel.Content = panel;
                    await WaitForUserInteraction(panel);
                    CloseWindow();
                    return;
                }
                var uninstallTask = SetupExecutor.Run(() => InstallPhase.RunUninstall(_session, _cancellationToken), _cancellationToken);

                _window.MainPanel.Content = null;
                _window.MainPanel.IsSpinnerVisible = true;
                _window.MainPanel.StatusText = Gooey.OrphanStrings.StatusTexts.Working;
                await uninstallTask;  // Wait for uninstall to complete.
                _window.MainPanel.IsSpinnerVisible = false;
                _window.MainPanel.StatusText = null;

                // Sized from the configured total download size and shown under the spinner while
                // the downloader is being obtained.
                var installingPanel = new InstallingContentPanel(_session.Config.TotalDownloadSize);
                _window.MainPanel.Content = installingPanel;
                _window.MainPanel.IsSpinnerVisible = true;
                _window.MainPanel.StatusText = Gooey.OrphanStrings.StatusTexts.Working;
                _downloader = await Downloader.GetDownloader(_session, _cancellationToken);
                _window.MainPanel.IsSpinnerVisible = false;
                _window.MainPanel.StatusText = null;

                // Progress events may fire on the download's thread, so Dispatcher.Invoke runs
                // each panel update on the UI thread.
                _downloader.DownloadProgressChanged += (sender, args) => _app.Dispatcher.Invoke(() => { installingPanel.SetDownloadProgress(args.DownloadedBytes, args.BytesPerSecond); });
                var downloadTask = SetupExecutor.Run(() => _downloader.Download(_cancellationToken), _cancellationToken);
                await downloadTask;  // Wait for download to complete.
                var downloadSucceeded = downloadTask.Result;

                // If a confirmed close already cancelled the token, the flow simply returns and
                // leaves shutdown to OnWindowClosing. Otherwise the shared token is cancelled here
                // and the download-failed panel is shown before the window closes.
                if (!downloadSucceeded)
                {
                    _setupCompleted = true;
                    if (!_cancellationToken.IsCancellationRequested)
                    {
                        _cancellationTokenSource.Cancel();
                        var errorPanel = new Dawn.Gooey.DownloadFailedErrorContent().GetPanel();
                        _window.MainPanel.Content = errorPanel;
                        await WaitForUserInteraction(errorPanel);
                        CloseWindow();
                    }
                    return;
                }

                // Marks the download stage as done on the panel before install percentages start
                // arriving.
                installingPanel.FinishedDownloading = true;
                DawnAnalytics.LogWaterfallStep("install_setup", "auto");

                var tracker = new InstallProgressTracker();
                // Install percentages are forwarded to the panel on the UI thread, in the same way
                // as download progress.
                tracker.PercentComplete += delegate(object s, float a) { _app.Dispatcher.Invoke(() => { installingPanel.OnInstallPercentUpdated(a); }); };
                var installTask = SetupExecutor.Run(() => InstallPhase.RunInstall(_session, _cancellationToken, tracker), _cancellationToken);

                await installTask;  // Wait for install to complete.
                var failedStep = installTask.Result;

                // A non-null failed step means the install failed. The panel comes from
                // GetErrorPanel, and _setupSucceeded stays false.
                if (failedStep != null)
                {
                    _setupCompleted = true;
                    var errorPanel = GetErrorPanel();
                    _window.MainPanel.Content = errorPanel;
                    await WaitForUserInteraction(errorPanel);
                    CloseWindow();
                    return;
                }

                var finishPanel = new FinishUpdateContentPanel();
                _window.MainPanel.Content = finishPanel;
                await WaitForUserInteraction(finishPanel);
                // Success is recorded only after the finish panel has been acknowledged, so the
                // close that follows does not prompt.
                CompleteSetup(true);

                LaunchSkyline();
                CloseWindow();
                return;
            }
            catch (OperationCanceledException)
            {
                Lumberjack.Log(Lumberjack.Severity.Warning, "Update action cancelled.");
            }
        }

        /// <summary>
        /// Shows the given error panel once the window loads and waits for the user to acknowledge
        /// it. It then records failure and closes. In unattended mode the wait returns immediately,
        /// so CloseWindow defers the close until Loaded.
        /// </summary>
        public async void StartAbort(ErrorPanel errorPanel)
        {
            try
            {
                _window.Loaded += delegate (object sender, System.Windows.RoutedEventArgs eventArgs) { _window.MainPanel.Content = errorPanel; };
                await WaitForUserInteraction(errorPanel);
                CompleteSetup(false);
                CloseWindow();
            }
            catch (OperationCanceledException)
            {
                Lumberjack.Log(Lumberjack.Severity.Warning, "Setup action cancelled.");
            }
        }

        /// <summary>
        /// Runs the uninstall flow: confirm, uninstall, finish. The exit result is the uninstall
        /// phase's own boolean, recorded only after the finish panel is dismissed.
        /// </summary>
        public async void StartUninstall(bool windowAlreadyLoaded = false)
        {
            try
            {
                var confirmPanel = new UninstallConfirmContentPanel();
                confirmPanel.Cancel += delegate (object s, EventArgs a) { CloseWindow(); };
                // True when coming from the repair choice panel, where the window is already
                // showing. Otherwise the panel is installed on Loaded.
                if (windowAlreadyLoaded)
                {
                    _window.MainPanel.Content = confirmPanel;
                }
                else
                {
                    _window.Loaded += delegate (object sender, System.Windows.RoutedEventArgs eventArgs) { _window.MainPanel.Content = confirmPanel; };
                }
                await WaitForUserInteraction(confirmPanel);

                // Starts only after confirmation, unlike the preflight checks in the install
                // flows, so nothing is removed until the user agrees.
                var uninstallTask = SetupExecutor.Run(() => InstallPhase.RunUninstall(_session, _cancellationToken), _cancellationToken);

                _window.MainPanel.Content = null;
                _window.MainPanel.IsSpinnerVisible = true;
                _window.MainPanel.StatusText = Gooey.OrphanStrings.StatusTexts.Working;
                await uninstallTask;  // Wait for uninstall to complete.
                _window.MainPanel.IsSpinnerVisible = false;
                _window.MainPanel.StatusText = null;

                var finishPanel = new UninstallFinishContentPanel();
                _window.MainPanel.Content = finishPanel;
                await WaitForUserInteraction(finishPanel);

                CompleteSetup(uninstallTask.Result);
                CloseWindow();
            }
            catch (OperationCanceledException)
            {
                Lumberjack.Log(Lumberjack.Severity.Warning, "Setup action cancelled.");
            }
        }

        /// <summary>
        /// Runs a fresh install: welcome, terms of service, preflight result, install location
        /// confirmation, downloader, download, install, finish, then launch. The preflight checks
        /// start in the background right away and overlap the welcome and terms panels. Cancel on
        /// the terms panel closes the window through the confirmation prompt.
        /// </summary>
        public async void StartInstall()
        {
            try
            {
                PreflightCheck preflightResult = null;

                var preflightChecksTask = SetupExecutor.Run(() => PreflightPhase.RunChecks(_session, _cancellationToken, false), _cancellationToken);

                var welcomePanel = new WelcomeContentPanel();
                _window.Loaded += delegate (object sender, System.Windows.RoutedEventArgs eventArgs) { _window.MainPanel.Content = welcomePanel; };
                // A language change on the welcome panel makes the main panel refresh its own
                // text.
                welcomePanel.LanguageChanged += delegate (object s, EventArgs e) { _window.MainPanel.OnLanguageChanged(); };
                await WaitForUserInteraction(welcomePanel);

                var termsOfServicePanel = new TermsOfServiceContentPanel();
                termsOfServicePanel.Cancel += delegate (object s, EventArgs a) { CloseWindow(); };
                _window.MainPanel.Content = termsOfServicePanel;
                await WaitForUserInteraction(termsOfServicePanel);
                _window.MainPanel.Content = null;

                _window.MainPanel.IsSpinnerVisible = true;
                _window.MainPanel.StatusText = Gooey.OrphanStrings.StatusTexts.VerifyingSystemSetup;
                
                await preflightChecksTask;   // Wait for full list of checks to complete.
                DawnAnalytics.LogWaterfallStep("install_verify_requirements", "auto");
                _window.MainPanel.IsSpinnerVisible = false;
                _window.MainPanel.StatusText = null;
                
                preflightResult = preflightChecksTask.Result;
                if (preflightResult != null)
                {
                    CompleteSetup(false);
                    ErrorPanel panel = preflightResult.ErrorPanel;
                    _window.MainPanel.Content = panel;
                    await WaitForUserInteraction(panel);
                    CloseWindow();
                    return;
                }

                // Shows the configured total install size, with the session's current install path
                // as the default location.
                var installConfirmPanel = new InstallConfirmContentPanel(_session.Config.TotalInstallSize, _session.InstallPath);
                _window.MainPanel.Content = installConfirmPanel;
                await WaitForUserInteraction(installConfirmPanel);
                // Unattended runs keep the session's install path. Otherwise the location chosen
                // on the panel replaces it before the session is handed to the downloader and the
                // install phase.
                if (!_flags.UnattendedMode)
                {
                    _session.InstallPath = installConfirmPanel.installPath; // Update session with path user selected.
                }

                var installingPanel = new InstallingContentPanel(_session.Config.TotalDownloadSize);
                _window.MainPanel.Content = installingPanel;
                _window.MainPanel.IsSpinnerVisible = true;
                _window.MainPanel.StatusText = Gooey.OrphanStrings.StatusTexts.Working;
                _downloader = await Downloader.GetDownloader(_session, _cancellationToken);
                _window.MainPanel.IsSpinnerVisible = false;
                _window.MainPanel.StatusText = null;

                _downloader.DownloadProgressChanged += (sender, args) => _app.Dispatcher.Invoke(() => { installingPanel.SetDownloadProgress(args.DownloadedBytes, args.BytesPerSecond); });
                var downloadTask = SetupExecutor.Run(() => _downloader.Download(_cancellationToken), _cancellationToken);
                await downloadTask;  // Wait for download to complete.
                var downloadSucceeded = downloadTask.Result;

                if (!downloadSucceeded)
                {
                    _setupCompleted = true;
                    // If a confirmed close already requested cancellation, the flow returns
                    // silently and OnWindowClosing handles cleanup and shutdown.
                    if (!_cancellationToken.IsCancellationRequested)
                    {
                        var errorPanel = new Dawn.Gooey.DownloadFailedErrorContent().GetPanel();
                        _window.MainPanel.Content = errorPanel;
                        await WaitForUserInteraction(errorPanel);
                        CloseWindow();
                    }
                    return;
                }

                installingPanel.FinishedDownloading = true;
                DawnAnalytics.LogWaterfallStep("install_setup", "auto");

                var tracker = new InstallProgressTracker();
                tracker.PercentComplete += delegate (object s, float a) { _app.Dispatcher.Invoke(() => { installingPanel.OnInstallPercentUpdated(a); }); };
                var installTask = SetupExecutor.Run(() => InstallPhase.RunInstall(_session, _cancellationToken, tracker), _cancellationToken);

                await installTask;  // Wait for install to complete.
                var failedStep = installTask.Result;

                if (failedStep != null)
                {
                    _setupCompleted = true;
                    var errorPanel = GetErrorPanel();
                    _window.MainPanel.Content = errorPanel;
                    await WaitForUserInteraction(errorPanel);
                    CloseWindow();
                    return;
                }

                var finishPanel = new FinishContentPanel();
                _window.MainPanel.Content = finishPanel;
                await WaitForUserInteraction(finishPanel);
                CompleteSetup(true);

                LaunchSkyline();
                CloseWindow();
            }
            catch (OperationCanceledException)
            {
                Lumberjack.Log(Lumberjack.Severity.Warning, "Setup action cancelled.");
            }
        }
    }
}
