/*
 * A Xamarin.Forms view that runs one wristband state-assessment session, from Bluetooth connection
 * through live display to saving a report. Start checks the login and band settings, connects the
 * band's data producer and then starts the session. Starting the session builds the view model,
 * the process timer, the rule helper and the report saver, and routes band data into the view
 * model. State and rule events from those helpers update the change, fatigue, focus and emotion
 * labels, the doughnut chart, the marquee and the hand animation, and each rule change also
 * submits monitoring data. Stop shuts down the same parts in reverse and saves the report. Status
 * guards every transition, so Start only runs when stopped and Stop only runs once started.
 */
namespace MindReadingBand.Controls
{
    using Acr.UserDialogs;
    using SleepInterventionSystem.Controls;
    using SleepInterventionSystem.Enums;
    using SleepInterventionSystem.Helpers;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using CALVOVIK.Core.ViewModels;
    using Syncfusion.SfGauge.XForms;
    using System;
    using System.Collections.Generic;
    using SelreLix.Core.IO;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using SelreLix.MindBody.Core;
    using SelreLix.IO.Xamarin.BLE;
    using BRARENEX.Standard.WaveCalculatorPlugin;
    using SelreLix.Core.Services;
    using Prism.Services;
    using Prism.Navigation;
    using SelreLix.MindBody.HRV.Model;
    using MindReadingBand.Helpers;
    using SelreLix.Core.Codec;
    using System.Diagnostics;
    using Syncfusion.SfChart.XForms;
    using MindReadingBand.Enums;
    using SleepInterventionSystem.Views;
    using CALVOVIK.Core.Models;
    using SelreLix.Core.Models;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MindReadingControl : ContentView, ISleepControl
    {
        private IUserDialogs userDialogs;
        private INavigationService navigationService;
        private IPageDialogService pageDialogService;
        private INotifyService notifyService;
        private IKeepLiveService keepLiveService;
        private IWaveCalculator waveCalculator;
        private IBluetoothService _bluetoothService;
        private DeviceSettings _mattressDeviceSettings;
        /// <summary>
        /// Maps a category name ("Default", "Positive", "Negative", "Fatigue") to a two-stop
        /// gradient used for doughnut segments.
        /// </summary>
        private Dictionary<string, ChartGradientColor> GradientColorsDic;
        /// <summary>
        /// Maps a segment title to a category key in GradientColorsDic; titles not listed here fall
        /// back to "Default" when the chart is coloured.
        /// </summary>
        private Dictionary<string, string> GradientStringDic;

        /// <summary>
        /// Bindable property backing the session timer; it is replaced in the constructor and
        /// reused across sessions, so its PositionChanged handler is detached before each
        /// re-attach.
        /// </summary>
        public DefaultProcessController ProcessController
        {
            get { return (DefaultProcessController)GetValue(ProcessControllerProperty); }
            set { SetValue(ProcessControllerProperty, value); }
        }

        protected double intervalSubmitData = 0;

        protected double _lastTimeSubmitData = 0;

        /// <summary>
        /// Bindable holder of the band's data producer; ConnectMattress reuses it when its endpoint
        /// still matches the saved settings, and DisconnectMattressAsync nulls it.
        /// </summary>
        public IDataProducer SleepBandDP
        {
            get { return (IDataProducer)GetValue(SleepBandDPProperty); }
            set { SetValue(SleepBandDPProperty, value); }
        }

        /// <summary>
        /// Counts the starting phase as started, so the start button cannot trigger a second Start
        /// while the connection is still in progress.
        /// </summary>
        public bool IsStarted => Status == ProcessStatus.IsStarted || Status == ProcessStatus.IsStarting;

        protected TimeSpan _timeOfDay;

        private TimeSpan _currentTime;

        private readonly TimeSpan _originalTime;

        /// <summary>
        /// Drives the state machine IsStoped → IsStarting → IsStarted → IsStoping → IsStoped; only
        /// this class changes it.
        /// </summary>
        public ProcessStatus Status { get; private set; }

        public CALVOVIKViewModel MindBodyViewModel
        {
            get { return (CALVOVIKViewModel)GetValue(MindBodyViewModelProperty); }
            set { SetValue(MindBodyViewModelProperty, value); }
        }

        public List<DoughnutDataPoint> DoughnutItemsSource
        {
            get { return (List<DoughnutDataPoint>)GetValue(DoughnutItemsSourceProperty); }
            set { SetValue(DoughnutItemsSourceProperty, value); }
        }

        public ChartGradientColorCollection GradientColors
        {
            get
            {
                return (ChartGradientColorCollection)GetValue(GradientColorsProperty);
            }
            set
            {
                SetValue(GradientColorsProperty, value);
            }
        }

        /// <summary>
        /// Created per session in StartProcess; its RuleChanged event feeds the doughnut chart,
        /// marquee, animation and data submission.
        /// </summary>
        MindReadingControlPlayRuleHelper _ruleHelper;

        /// <summary>
        /// Created per session in StartProcess and flushed by SaveData when the session ends.
        /// </summary>
        ReportSaver _reportSaver;

        /// <summary>
        /// Sets the initial status to stopped and binds the XAML content to this control, so
        /// bindings such as DoughnutItemsSource and GradientColors resolve against these
        /// properties.
        /// </summary>
        public MindReadingControl()
        {
            InitializeComponent();
            Content.BindingContext = this;
            Status = ProcessStatus.IsStoped;
            ProcessController = new DefaultProcessController();
            // Resolved from the Prism container here instead of being passed to Initialize;
            // ConnectMattress reads it for the BLE case.
            _bluetoothService = Prism.PrismApplicationBase.Current.Container.Resolve(typeof(IBluetoothService)) as IBluetoothService;

            // 圆环颜色：状态字符串 → 渐变色
            ChartGradientColor gradient(string start, string end)
            {
                var color = new ChartGradientColor();
                color.GradientStops.Add(new ChartGradientStop { Color = Color.FromHex(start), Offset = 0 });
                color.GradientStops.Add(new ChartGradientStop { Color = Color.FromHex(end), Offset = 1 });
                return color;
            }
            GradientColorsDic = new Dictionary<string, ChartGradientColor>
            {
                { "Default", gradient("#97D7F3", "#4ACAFF") },
                { "Positive", gradient("#6FE3CF", "#32C4AC") },
                { "Negative", gradient("#FFB38A", "#FF4A4A") },
                { "Fatigue", gradient("#CED2D9", "#788396") }
            };
            GradientStringDic = new Dictionary<string, string>();
            foreach (var s in new[] { "投入", "思考" })
                GradientStringDic[s] = "Positive";
            foreach (var s in new[] { "有点着急", "紧张感", "焦虑感", "低落感", "沮丧感", "低迷感", "内心无奈", "内心抵触", "不太顺心", "内心反感", "脑力压力", "情感激发" })
                GradientStringDic[s] = "Negative";
            foreach (var s in new[] { "视觉疲劳", "脑力疲劳" })
                GradientStringDic[s] = "Fatigue";
        }

        /// <summary>
        /// Must be called before Start or the stop button is used, because Start, ConnectMattress
        /// and btnStop_Clicked use these services without null checks (keepLiveService is the only
        /// one checked).
        /// </summary>
        public void Initialize(IUserDialogs userDialogs, INavigationService navigationService, IPageDialogService pageDialogService, INotifyService notifyService, IKeepLiveService keepLiveService, IWaveCalculator waveCalculator)
        {
            this.userDialogs = userDialogs;
            this.navigationService = navigationService;
            this.pageDialogService = pageDialogService;
            this.notifyService = notifyService;
            this.keepLiveService = keepLiveService;
            this.waveCalculator = waveCalculator;
        }

        /// <summary>
        /// Only asks for confirmation while a session is fully started; during starting or stopping
        /// the click does nothing.
        /// </summary>
        private async void btnStop_Clicked(object sender, EventArgs e)
        {
            if (Status == ProcessStatus.IsStarted)
            {
                var result = await pageDialogService.DisplayAlertAsync("提示", "正在进行状态评估，是否要停止？", "确定", "取消");
                if (result)
                {
                    Stop();
                }
            }
        }
        public async void Start()
        {
            await Start(false);
        }
        /// <summary>
        /// Calls Start(true) without awaiting it; the flag has no effect, because Start never reads
        /// isResume.
        /// </summary>
        public void Resume()
        {
            Start(true);
        }

        /// <summary>
        /// Checks in order the login, the band settings, the endpoint and whether the band is
        /// enabled, then connects and starts the process. Each failed check shows a message and
        /// resets Status to stopped, so a later call can try again.
        /// </summary>
        public async Task Start(bool isResume)
        {
            if (Status != ProcessStatus.IsStoped) return;

            // Set before any await, so a second call made while this one is suspended returns at
            // the guard above.
            Status = ProcessStatus.IsStarting;

            if (Settings.Instance.User == null)
            {
                notifyService.Long("请先登录账号");
                await navigationService.NavigateAsync("LoginPage");
                Status = ProcessStatus.IsStoped;
                return;
            }
            _mattressDeviceSettings = Settings.Instance.SleepBandDeviceSettings;
            if (_mattressDeviceSettings == null)
            {
                notifyService.Long("手环设置有误");
                Status = ProcessStatus.IsStoped;
                return;
            }
            if (_mattressDeviceSettings.EndPoint == null)
            {
                notifyService.Long("请先添加手环");
                Status = ProcessStatus.IsStoped;
                return;
            }
            if (!_mattressDeviceSettings.IsEnabled)
            {
                notifyService.Long("请先启用手环");
                Status = ProcessStatus.IsStoped;
                return;
            }

            userDialogs.ShowLoading("正在为您开启状态评估");

            // Returns an empty string on success and a user-facing message otherwise, which
            // decides which of the two branches below runs.
            var mattressStatus = await ConnectMattress();

            if (string.IsNullOrEmpty(mattressStatus))
            {
                // StartProcess is async void and is not awaited, so the loading dialog is hidden
                // before the session is fully set up, and Status becomes IsStarted only later,
                // from StartProcess.
                StartProcess();

                userDialogs.HideLoading();
            }

            if (!string.IsNullOrEmpty(mattressStatus))
            {
                notifyService.Long(mattressStatus);
                userDialogs.HideLoading();
                Status = ProcessStatus.IsStoped;
            }

        }
        /// <summary>
        /// Creates or reuses the band producer and opens it. The result is an empty string on
        /// success or an error message for the user; on an open failure the producer is also closed
        /// and cleared.
        /// </summary>
        private async Task<string> ConnectMattress()
        {
            MessagingCenter.Send<object>(this, "UseBluetooth");
            // A new producer is needed only when none exists or the saved endpoint has changed;
            // otherwise the existing one is simply reopened below.
            if (SleepBandDP == null || !SleepBandDP.EndPoint.IsEquals(_mattressDeviceSettings.EndPoint))
            {
                if (_mattressDeviceSettings.EndPoint == null)
                {
                    return ("请先添加手环");
                }

                var ct = _mattressDeviceSettings.CommunicationType;
                switch (ct)
                {
                    case CommunicationType.BLE:
                        // delay records that this call switched Bluetooth on itself, so the stack
                        // gets two seconds to settle before it is used.
                        var delay = false;
                        var openSucceed = true;
                        if (!_bluetoothService.IsEnabled)
                        {
                            return ("蓝牙不可用");
                        }
                        if (!_bluetoothService.IsOpen)
                        {
                            openSucceed = _bluetoothService.Open();
                            delay = true;
                        }
                        if (openSucceed)
                        {
                            openSucceed = await _bluetoothService.RequestPermissions();
                        }
                        if (openSucceed && delay)
                        {
                            await Task.Delay(2000);
                        }
                        // Checks IsOpen again after the wait, because Open or the permission
                        // request may report success before the adapter is actually open.
                        if (!openSucceed || !_bluetoothService.IsOpen)
                        {
                            return ("打开蓝牙失败");
                        }
                        SleepBandDP = new BLEDataProducer(_mattressDeviceSettings.EndPoint, new BRARENEX.Device.Band.Codec.DataDecoder());
                        // Reconnection is off while the first open is attempted, so a failed
                        // connect fails fast instead of retrying; it is raised to int.MaxValue
                        // once the open succeeds.
                        SleepBandDP.MaxReconnectTime = 0;
                        break;
                    default:
                        return ($"不支持通信方式{_mattressDeviceSettings.CommunicationType}");
                }
            }
            var opened = await SleepBandDP.Open();
            if (!opened)
            {
                await DisconnectMattressAsync();
                return ("无法连接手环，请确认已打开蓝牙且手环已打开。");
            }
            SleepBandDP.MaxReconnectTime = int.MaxValue;

            return (string.Empty);
        }
        private async Task<string> DisconnectMattressAsync()
        {
            if (SleepBandDP != null)
            {
                await SleepBandDP.Close();
                SleepBandDP = null;
            }
            return (string.Empty);
        }
        /// <summary>
        /// Fetches the band's state list from the web API and passes it to the view model as its
        /// dictionary. An empty string is passed when the response is missing or has no list. It
        /// then starts the timer, the rule helper, the report saver and the data routing, and
        /// finally marks the session started on the UI thread.
        /// </summary>
        private async void StartProcess()
        {
            WebAPIResponse stateResponse = await WebAPIHelper.GetBraceletState();
            GetBraceletStateResp braceletState = stateResponse.Response as GetBraceletStateResp;
            if ((braceletState != null) && !string.IsNullOrEmpty(braceletState.list))
            {
                MindBodyViewModel = new CALVOVIKViewModel(ProcessController, waveCalculator,
                                    mode: 1,
                                    dictionary: braceletState.list, language: CALVOVIK.Core.Enums.Language.CHS);
            }
            else
            {
                MindBodyViewModel = new CALVOVIKViewModel(ProcessController, waveCalculator,
                                    mode: 1,
                                    dictionary: string.Empty, language: CALVOVIK.Core.Enums.Language.CHS);
            }
            MindBodyViewModel.StateAssessment.State_Event += StateAssessment_State_Event;
            MindBodyViewModel.Start();

            TimeSpan countDownTime = TimeSpan.Zero;
            DateTime startTime = DateTime.MinValue;
            var dt = DateTime.Now;
            // Truncates the current time to whole seconds, so the controller's start time and the
            // report timestamp carry no fractional seconds.
            DateTime currentTime = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);

            countDownTime = Settings.Instance.StudyModeSettings.CountDownTime;
            _currentTime = TimeSpan.Zero;
            startTime = currentTime;


            // Removing the handler before adding it keeps exactly one subscription, even though
            // the controller instance outlives each session.
            ProcessController.PositionChanged -= ProcessController_PositionChanged;
            ProcessController.PositionChanged += ProcessController_PositionChanged;
            // Starts the countdown from the configured duration with elapsed time zero; _timeOfDay
            // keeps only the clock part of the resulting start time.
            ProcessController.Start(startTime, countDownTime, _currentTime);
            _timeOfDay = ProcessController.StartTime.TimeOfDay;
            _ruleHelper = new MindReadingControlPlayRuleHelper(MindBodyViewModel);
            _ruleHelper.Start();
            _ruleHelper.RuleChanged += _ruleHelper_RuleChanged;

            _reportSaver = new ReportSaver(MindBodyViewModel);
            _reportSaver.Start(Settings.Instance.UUID, _mattressDeviceSettings.UUID);

            SleepBandDP.DataReceived -= MattressDP_DataReceived;
            SleepBandDP.DataReceived += MattressDP_DataReceived;
            keepLiveService?.Start();

            WebAPIHelper.StartUseBracelet(Settings.Instance.UUID, _mattressDeviceSettings.UUID);
            // Status becomes IsStarted only here on the main thread, so Stop ignores calls made
            // before this callback has run.
            Device.BeginInvokeOnMainThread(() =>
            {
                btnStart.IsVisible = false;
                btnStop.IsVisible = true;
                Status = ProcessStatus.IsStarted;
            });
        }

        /// <summary>
        /// Maps the change-rate level to a direction: 0 is Keep, 1–2 is Down, 3–4 is Up, and any
        /// other value is None, which clears the labels. For example, level 3 shows the Up icon
        /// between "上" and "升".
        /// </summary>
        private void StateAssessment_State_Event(BRARENEX.Bracelet.State.StateParameter.Output_State _return)
        {
            var changeType = ChangeType.None;

            if (_return.Rate_Of_Change_2_Level == 0)
            {
                changeType = ChangeType.Keep;
            }
            else if (_return.Rate_Of_Change_2_Level >= 1 && _return.Rate_Of_Change_2_Level <= 2)
            {
                changeType = ChangeType.Down;
            }
            else if (_return.Rate_Of_Change_2_Level >= 3 && _return.Rate_Of_Change_2_Level <= 4)
            {
                changeType = ChangeType.Up;
            }
            else
            {
                changeType = ChangeType.None;
            }

            // Raised off the UI thread, so all label and image updates are marshalled to the main
            // thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                switch (changeType)
                {
                    case ChangeType.Up:
                        labelChangeLeft.Text = "上";
                        imageChange.IsVisible = true;
                        imageChange.Source = "Icon_Change_Up";
                        labelChangeRight.Text = "升";
                        break;
                    case ChangeType.Keep:
                        labelChangeLeft.Text = "维";
                        imageChange.IsVisible = false;
                        labelChangeRight.Text = "持";
                        break;
                    case ChangeType.Down:
                        labelChangeLeft.Text = "下";
                        imageChange.IsVisible = true;
                        imageChange.Source = "Icon_Change_Down";
                        labelChangeRight.Text = "降";
                        break;
                    case ChangeType.None:
                        labelChangeLeft.Text = "";
                        imageChange.IsVisible = false;
                        labelChangeRight.Text = "";
                        break;
                    default:
                        break;
                }

                var fatigueState2 = _return.Fatigue_State_2_Level;
                switch (fatigueState2)
                {
                    case 0:
                        labelFatigueState.Text = "无";
                        break;
                    case 1:
                        labelFatigueState.Text = "低";
                        break;
                    case 2:
                        labelFatigueState.Text = "中";
                        break;
                    case 3:
                        labelFatigueState.Text = "高";
                        break;
                    default:
                        labelFatigueState.Text = "";
                        break;
                }

                // Only levels 0, 2 and 3 have text; level 1 and any other value leave the label
                // empty.
                var focusedLearningLevel = _return.Focused_Learning_State_Level;
                switch (focusedLearningLevel)
                {
                    case 0:
                        labelFocusedLearning.Text = "适度";
                        break;
                    case 2:
                        labelFocusedLearning.Text = "烧脑";
                        break;
                    case 3:
                        labelFocusedLearning.Text = "最佳";
                        break;
                    default:
                        labelFocusedLearning.Text = "";
                        break;
                }

                var emotionalChangesLevel = _return.Emotional_Changes_State_Level;
                switch (emotionalChangesLevel)
                {
                    case 0:
                        labelEmotionalChanges.Text = "稳定";
                        break;
                    case 1:
                        labelEmotionalChanges.Text = "平静";
                        break;
                    case 2:
                        labelEmotionalChanges.Text = "失落";
                        break;
                    case 3:
                        labelEmotionalChanges.Text = "不爽";
                        break;
                    case 4:
                        labelEmotionalChanges.Text = "反感";
                        break;
                    case 5:
                        labelEmotionalChanges.Text = "紧张";
                        break;
                    default:
                        labelEmotionalChanges.Text = "";
                        break;
                }

                // The session ends automatically when a state event arrives after the countdown
                // has completed; completion is checked only here, on each state event.
                if (ProcessController.IsCompleted)
                {
                    Stop();
                }
            });
        }
        /// <summary>
        /// Rebuilds the doughnut from the rule's string collection, updates the marquee and the
        /// hand animation on the UI thread, and then submits monitoring data to the web API.
        /// </summary>
        private async void _ruleHelper_RuleChanged(object sender, RuleChangedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                ChartGradientColorCollection gradientColors = new ChartGradientColorCollection();
                // Each title gets a YValue of 1, so all segments are the same size and only their
                // titles and colours differ.
                DoughnutItemsSource = e.DoughnutStringCollection.Select(s => new DoughnutDataPoint
                {
                    YValue = 1,
                    Title = s
                }).ToList();

                if (DoughnutItemsSource != null && DoughnutItemsSource.Count > 0)
                {
                    foreach (var point in DoughnutItemsSource)
                    {
                        ChartGradientColor gradientColor = null;
                        // Resolves title → category → gradient, using the Default gradient when
                        // either lookup fails. For example, "投入" → "Positive" → end colour #32C4AC
                        // for its title text.
                        if (GradientStringDic.ContainsKey(point.Title) && GradientColorsDic.ContainsKey(GradientStringDic[point.Title]))
                        {
                            gradientColor = GradientColorsDic[GradientStringDic[point.Title]];
                        }
                        else
                        {
                            gradientColor = GradientColorsDic["Default"];
                        }
                        point.TitleColor = gradientColor.GradientStops[1].Color;
                        // Gradients are added in segment order, so the nth gradient colours the
                        // nth doughnut segment.
                        gradientColors.Add(gradientColor);
                    }
                }
                GradientColors = gradientColors;

                labelMarquee.Text = e.Summary_Display;

                if (e.BMStateChangedEventArgs == null || string.IsNullOrEmpty(e.BMStateChangedEventArgs.State))
                {
                    // Clears and hides the animation only if one is loaded, so repeated empty
                    // states do not reset the view each time.
                    if (!string.IsNullOrEmpty(lottieHandMove.Animation))
                    {
                        lottieHandMove.Animation = null;
                        lottieHandMove.IsVisible = false;
                    }
                }
                else
                {
                    lottieHandMove.Loop = e.BMStateChangedEventArgs.IsPersisten;
                    // The animation file is swapped only when the current name does not contain
                    // the new state, so the same state does not restart the animation.
                    if (string.IsNullOrEmpty(lottieHandMove.Animation) || !lottieHandMove.Animation.Contains(e.BMStateChangedEventArgs.State))
                    {
                        lottieHandMove.Animation = $"HandMove_{e.BMStateChangedEventArgs.State}.json";
                    }
                    lottieHandMove.IsVisible = true;
                }
            });
            // Joins the titles with ";" and removes the trailing separator, so ["a","b"] becomes
            // "a;b" and an empty collection gives "".
            StringBuilder modelSB = new StringBuilder();
            foreach (var item in e.DoughnutStringCollection)
            {
                modelSB.AppendFormat("{0};", item);
            }

            if (modelSB.Length > 0)
            {
                modelSB = modelSB.Remove(modelSB.Length - 1, 1);
            }
            // This runs as soon as the UI update has been queued, so it can complete before the
            // chart has been redrawn.
            await WebAPIHelper.SubmitMonitorData(SleepBandDP.EndPoint.Name, ProcessController.StartTime.ToString("yyyy-MM-dd HH:mm:ss"), e.Output_State, e.AudioCollection,
                MindBodyViewModel.MindReadingViewModel.HRVViewModel.InnerModel.HeartRate, modelSB.ToString(), MindBodyViewModel.InnerModel);
        }

        /// <summary>
        /// On every timer tick, records the position and, when the band is connected, sends it a
        /// fixed four-byte command three times, 50 ms apart.
        /// </summary>
        private void ProcessController_PositionChanged(object sender, ProcessPositionChangedEventArgs e)
        {
            var isConnected = SleepBandDP?.State == DataProducerState.Connected;

            // Tests the seconds component of the position (0–59), not the total seconds, so it
            // matches at 0:00, 0:10, 1:20 and so on, i.e. six times per minute.
            if (e.Position.Seconds % 10 == 0)//10秒刷新一次倒计时
            {
                _currentTime = e.Position;

                if (isConnected)
                {
                    // Runs in the background and is not awaited, so the timer callback returns
                    // immediately while the sends go out.
                    Task.Run(async () =>
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            await SleepBandDP.Send(new ByteData(new byte[] { 0XAA, 0X2A, 0X01, 0X01 }));
                            await Task.Delay(50);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Forwards each band packet into the view model; this is the only route by which raw data
        /// reaches the assessment.
        /// </summary>
        private void MattressDP_DataReceived(object sender, SelreLix.Core.IO.DataReceivedEventArgs e)
        {
            MindBodyViewModel?.AddData(e.Data);
        }

        public void ResumePlayAudio()
        {

        }

        /// <summary>
        /// Runs only from the fully started state; IsStoping blocks the stop button while SaveData
        /// runs.
        /// </summary>
        public async Task Stop()
        {
            if (Status != ProcessStatus.IsStarted) return;

            Status = ProcessStatus.IsStoping;

            await SaveData();

            Status = ProcessStatus.IsStoped;
        }
        /// <summary>
        /// Detaches the timer first so no more ticks send to the band, then closes the band, stops
        /// the view model and rule helper, and saves the report. Finally it flags the history page
        /// for reload, starts the report upload and restores the buttons.
        /// </summary>
        protected async Task SaveData()
        {
            ProcessController.PositionChanged -= ProcessController_PositionChanged;
            ProcessController.Stop();
            if (SleepBandDP != null)
            {
                // The stop-use call is not awaited and runs only while a producer exists,
                // mirroring the start-use call in StartProcess.
                WebAPIHelper.StopUseBracelet(Settings.Instance.UUID, _mattressDeviceSettings.UUID);

                SleepBandDP.DataReceived -= MattressDP_DataReceived;
                await SleepBandDP.Close();
            }
            MindBodyViewModel.Stop();
            _ruleHelper.Stop();

            await _reportSaver.Save();

            // Static flag tells the history page to reload on its next appearance, so the new
            // report is shown.
            SleepInterventionSystem.Views.HistoryPage.Reload = true;
            
            WebAPIHelper.InsertMattressReports();   //上传报告
            btnStart.IsVisible = true;
            btnStop.IsVisible = false;
            imageHuman.IsVisible = false;
        }
        /// <summary>
        /// Ignores clicks while a session is starting or started; the call to Start is not awaited.
        /// </summary>
        private void btnStart_Clicked(object sender, EventArgs e)
        {
            if (!IsStarted)
            {
                Start();
            }
        }

        /// <summary>
        /// Keeps the range thickness at 5% of the gauge's smaller side, e.g. a 300×200 gauge gets
        /// 10-unit ranges.
        /// </summary>
        private void SfCircularGauge_SizeChanged(object sender, EventArgs e)
        {
            var gauge = sender as SfCircularGauge;
            if (gauge != null && gauge.Width > 0 && gauge.Height > 0)
            {
                var size = Math.Min(gauge.Width, gauge.Height);
                var scale = gauge.Scales.FirstOrDefault();
                if (scale != null)
                {
                    scale.Ranges.ForEach(r => r.Thickness = size * 0.05);
                }
            }

        }

        private void SfChart_SizeChanged(object sender, EventArgs e)
        {
            // 控制内部的圆环大小和圆环边的粗细
            if (gaugeLFNorm.Width > 0 && gaugeLFNorm.Height > 0)
            {
                var size = Math.Min(gaugeLFNorm.Width, gaugeLFNorm.Height) / 2;

                double defaultDoughnutSize = 110.0;
                // Scales a base of 110 by the chart's half-size over 140; a 280×300 chart gives
                // 110·140/140 = 110.
                var doughnutSize = defaultDoughnutSize * Math.Min(chartDoughnut.Width, chartDoughnut.Height) / 2.0 / 140.0;
                var thickness = size * 1.1 / doughnutSize;

                // Values of 1 or more are capped at a coefficient of 0.9; smaller values are used
                // as they are.
                doughnutSeries.DoughnutCoefficient = doughnutSize >= 1 ? 0.9 : doughnutSize;
            }
        }
    }
}
