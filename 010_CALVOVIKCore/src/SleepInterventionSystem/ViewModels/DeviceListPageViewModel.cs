/*
 * Lets the user add a sleep band over Bluetooth LE and upgrade its firmware. SelectDeviceCommand
 * runs StartScan, which turns Bluetooth on and starts a scan; the results are handled only when
 * ScanTimeoutElapsed fires. That handler filters the found devices by name, picks one, and passes
 * it to BindDevice. BindDevice calls CheckValidDevice, which connects and asks the device for its
 * version and ID. The Opened and DataReceived handlers chain those requests and write the replies
 * into shared fields that CheckValidDevice polls. After binding on the server, the resulting
 * serial and versions are saved into MattressDS.
 */
using Acr.UserDialogs;
using BRARENEX.Device.Band.Data;
using SelreLix.Core.Codec;
using SelreLix.Core.IO;
using SelreLix.Core.IO.BLE;
using SelreLix.Core.Services;
using SelreLix.IO.Xamarin.BLE;
using Prism.Navigation;
using Prism.Services;
using RestSharp;
using SleepInterventionSystem.Enums;
using SleepInterventionSystem.Helpers;
using SleepInterventionSystem.Models;
using SleepInterventionSystem.Net.Api;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SleepInterventionSystem.ViewModels
{
    public class DeviceListPageViewModel : ViewModelBase
    {
        #region Private & Public Members
        private INotifyService _notifyService;
        private IUserDialogs _userDialogs;
        private IPageDialogService _pageDialogService;
        private IBluetoothService _bluetoothService;
        /// <summary>
        /// Runs the BLE scan; its Sessions list is read only after the scan times out.
        /// </summary>
        private IDataProducerManager DataProducerManager;
        private DeviceSettings mattressDS;
        public DeviceSettings MattressDS
        {
            get { return mattressDS; }
            set { SetProperty(ref mattressDS, value); }
        }
        /// <summary>
        /// Lowercase name prefixes, compared by CheckDeviceName against each device name after it
        /// is trimmed and lowercased.
        /// </summary>
        private string[] DeviceNameFilter;  //设备名称筛选

        //BLE变量
        private string _currentVersion;     //当前版本号
        private string _latestVersion;      //最新版本号
        private string _uuid;               //设备序列号
        /// <summary>
        /// Written by DataProducer_DataReceived as replies arrive and polled by CheckValidDevice;
        /// reset to null before each check so a reply from an earlier device is not reused.
        /// </summary>
        private DecodeVersionData _versionData;
        private DecodeDeviceIDData _deviceIdData;
        private DecodeUpdateData _updateData;


        public ICommand SelectDeviceCommand { get; }
        public ICommand SkipCommand { get; }
        public ICommand UpgradeMattressCommand { get; }
        #endregion

        #region Constructor
        public DeviceListPageViewModel(INavigationService navigationService, INotifyService notifyService,
            IUserDialogs userDialogs, IPageDialogService pageDialogService, IBluetoothService bluetoothService) : base(navigationService)
        {
            _notifyService = notifyService;
            _userDialogs = userDialogs;
            _pageDialogService = pageDialogService;
            _bluetoothService = bluetoothService;

            // No result arrives per device; after 10 seconds ScanTimeoutElapsed fires and the
            // collected sessions are processed there.
            DataProducerManager = new BLEDataProducerManager()
            {
                TimeOut = TimeSpan.FromSeconds(10) //设备搜索超时
            };
            DataProducerManager.ScanTimeoutElapsed += DataProducerManager_ScanTimeoutElapsed;

            DeviceNameFilter = new string[] { "tv", "eh" };
            
            // Takes the sleep band settings from Settings.Instance; BindDevice fills in its serial
            // and versions and saves it through Settings.Instance.
            MattressDS = Settings.Instance.SleepBandDeviceSettings;
            SelectDeviceCommand = new Command<object>(async (para) =>
            {
                // The body runs on a pool thread, but StartScan is sent back to the main thread
                // because it shows dialogs and starts the scan; other device types only get a
                // notice.
                await RunTask(Task.Run(async () =>
                {
                    if (para is DeviceSettings deviceSettings)
                    {
                        if (deviceSettings.DeviceType == DeviceType.SleepBand)
                        {
                            await Device.InvokeOnMainThreadAsync(async () =>
                            {
                                return await StartScan();
                            });
                        }
                        else
                        {
                            _notifyService.Short("新品上市，敬请期待...");
                        }
                    }
                }));
            }, AllowNavigationWithArg);
            // Skips adding a device and opens the main tabbed page with its three tabs.
            SkipCommand = new Command(async () => 
            { 
                await RunTask(navigationService.NavigateAsync("MainPrismTabbedPage?createTab=InterventionPage&createTab=HistoryPage&createTab=UserPage", true)); 
            }, AllowNavigation);
            // Upgrade is async void, so this command returns before the firmware check finishes.
            UpgradeMattressCommand = new Command(() =>
            {
                Upgrade(MattressDS);
            });
        }
        #endregion

        #region Methods
        /// <summary>
        /// 搜索超时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void DataProducerManager_ScanTimeoutElapsed(object sender, EventArgs e)
        {
            // Closes the loading dialog that StartScan opened.
            _userDialogs.HideLoading();
            var filterSessions = CheckDeviceName(DataProducerManager.Sessions.Cast<BLEEndPoint>().ToList());

            // An empty filtered list happens only when nothing at all was found, since
            // CheckDeviceName falls back to the full list.
            if (filterSessions.Count <= 0)
            {
                _notifyService.Long("未搜索到设备，请确认设备已开启");
                return;
            }

            BLEEndPoint session = null;

            // A single device is taken without asking. With several, the user picks one by title;
            // text that matches no title leaves session null, and nothing is bound. If two titles
            // are the same, the first device with that title is used.
            if (filterSessions.Count == 1)
            {
                session = filterSessions.First();
            }
            else
            {
                var selectedTitle = await _userDialogs.ActionSheetAsync("发现多个设备，请选择其中一个", string.Empty, "取消", null, filterSessions.Select(s => s.Title).ToArray());

                if (!string.IsNullOrEmpty(selectedTitle))
                {
                    session = filterSessions.FirstOrDefault(s => s.Title == selectedTitle);
                }
            }

            if (session != null)
            {
                // This loading dialog is closed inside CheckValidDevice, and again by BindDevice.
                _userDialogs.ShowLoading("验证设备中");
                await BindDevice(session);
            }
        }

        /// <summary>
        /// 升级
        /// </summary>
        /// <param name="deviceSettings"></param>
        public async void Upgrade(DeviceSettings deviceSettings)
        {
            // Both values are set only by a successful bind, so an upgrade needs the device to
            // have been added first.
            if (string.IsNullOrEmpty(deviceSettings.UUID) || string.IsNullOrEmpty(deviceSettings.CurrentVersion))
            {
                _notifyService.Long("设备序列号或固件版本未知，请重新添加设备");
                return;
            }

            var errMessage = string.Empty;

            _userDialogs.ShowLoading("检查固件更新中");

            // Any non-empty Message is treated as an error, even if a response object is also
            // present.
            var response = await WebAPIHelper.CheckBraceletDevice(deviceSettings.UUID, deviceSettings.CurrentVersion);

            if (!string.IsNullOrEmpty(response.Message))
            {
                errMessage = "检查固件更新错误。" + response.Message;
            }
            else if (response.Response is CheckDeviceResp checkDeviceResp)
            {
                // No data producer is passed here, unlike CheckValidDevice. The settings are saved
                // whatever UpdateAsync returns, so any version change the helper made on
                // deviceSettings is kept.
                var helper = new DeviceUpdateHelper(_notifyService, _userDialogs, _pageDialogService);
                errMessage = await helper.UpdateAsync(checkDeviceResp.update, deviceSettings);
                Settings.Instance.UpdateDeviceSettings(deviceSettings, deviceSettings.EndPoint);

                if (!string.IsNullOrEmpty(errMessage))
                {
                    errMessage = "固件升级失败，" + errMessage;
                }
            }

            if (!string.IsNullOrEmpty(errMessage))
            {
                _notifyService.Long(errMessage);
            }

            // Every path after ShowLoading reaches this line, so the dialog is always closed.
            _userDialogs.HideLoading();
        }

        /// <summary>
        /// 设备搜索
        /// </summary>
        /// <returns></returns>
        public async Task<bool> StartScan()
        {
            MessagingCenter.Send<object>(this, "UseBluetooth");

            // Bluetooth is checked only for Bluetooth or All communication types. Other types go
            // straight to the scan.
            if (MattressDS.CommunicationType == CommunicationType.Bluetooth || MattressDS.CommunicationType == CommunicationType.All)
            {
                if (!_bluetoothService.IsEnabled)
                {
                    _notifyService.Long("蓝牙不可用，无法搜索设备");
                    return false;
                }
                else
                {
                    var delay = false;
                    var openSucceed = true;

                    // If the adapter was closed, it is opened and permissions are requested. The
                    // 2-second pause is added only after this opening.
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
                    // Fails if opening failed, if permission was refused, or if the adapter is
                    // still not open after the pause.
                    if(!openSucceed || !_bluetoothService.IsOpen)
                    {
                        _notifyService.Long("打开蓝牙失败，无法搜索到设备");
                        return false;
                    }
                }
            }

            _userDialogs.ShowLoading("设备搜索中");

            Exception exception = null;

            // StartScanAsync reports failure by returning an exception rather than throwing it. On
            // failure the dialog is closed here, and false is returned.
            await Device.InvokeOnMainThreadAsync(async () =>
            {
                exception = await DataProducerManager.StartScanAsync();
                if(exception != null)
                {
                    _notifyService.Long(exception.Message);
                    _userDialogs.HideLoading();
                }
            });

            return exception == null;
        }
        /// <summary>
        /// 设备名称过滤
        /// </summary>
        /// <param name="sessions"></param>
        /// <returns></returns>
        public List<BLEEndPoint> CheckDeviceName(List<BLEEndPoint> sessions)
        {
            // With no filter set, every found device is offered.
            if (DeviceNameFilter == null || DeviceNameFilter.Length == 0)
            {
                return sessions;
            }

            var filterSessions = new List<BLEEndPoint>();

            // Each prefix adds its matches. A name cannot match both "tv" and "eh", so no device
            // is added twice. For example, " TV-01" becomes "tv-01" and matches "tv".
            foreach (var deviceNameFilter in DeviceNameFilter)
            {
                filterSessions.AddRange(sessions.Where(s => !string.IsNullOrEmpty(s.Name) && s.Name.Trim().ToLower().StartsWith(deviceNameFilter)));
            }

            // If no name matches, the unfiltered list is returned, so non-matching devices are
            // still offered, for example [Phone] stays [Phone].
            if (filterSessions.Count == 0)
            {
                return sessions;
            }

            return filterSessions.ToList();
        }
        /// <summary>
        /// 绑定指定设备
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        public async Task BindDevice(BLEEndPoint session)
        {
            // On success, CheckValidDevice has set _currentVersion, _latestVersion and _uuid,
            // which are copied below.
            var isValid = await CheckValidDevice(session);

            if (isValid)
            {
                //绑定成功，更新手环列表
                MattressDS.CurrentVersion = _currentVersion;
                MattressDS.LatestVersion = _latestVersion;
                MattressDS.UUID = _uuid;

                // Saves the settings together with the session the device was bound through.
                Settings.Instance.UpdateDeviceSettings(MattressDS, session);

                _notifyService.Long("成功添加设备");               
            }

            _userDialogs.HideLoading();
        }

        /// <summary>
        /// 检查指定设备是否能添加
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        public async Task<bool> CheckValidDevice(BLEEndPoint session)
        {
            var errMessage = string.Empty;
            WebAPIResponse response = null;

            // Clears the results of any earlier check before new replies can arrive.
            _versionData = null;
            _deviceIdData = null;
            _updateData = null;
            _currentVersion = _latestVersion = _uuid = string.Empty;

            var endPoint = Settings.GetMattressEndPoint(session.DeviceGuid);
            // The handshake is driven by the events: Opened sends a Version request, and the
            // Version reply makes DataReceived send a DeviceID request.
            var dataProducer = new BLEDataProducer(endPoint, new BRARENEX.Device.Band.Codec.DataDecoder(), new BRARENEX.Device.Band.Codec.DataEncoder()) { AutoReconnect = false };
            dataProducer.Opened += DataProducer_Opened;
            dataProducer.DataReceived += DataProducer_DataReceived;

            if (await dataProducer.Open())
            {
                //监测获取数据情况
                await Task.Run(async () => 
                {
                    var watch = new Stopwatch();

                    watch.Start();
                    while (watch.ElapsedMilliseconds <= 10000 && (_versionData == null || _deviceIdData == null))
                    {
                        await Task.Delay(1000);
                    }
                    watch.Stop();
                });

                if (_versionData == null || _deviceIdData == null)
                {
                    errMessage = "请求设备信息失败";
                }
                else
                {
                    //解析设备序列号
                    var uuid = BitConverter.ToString(_deviceIdData.UID).Replace("-", "");

                    if (string.IsNullOrEmpty(session.MacAddress))
                    {
                        errMessage = "蓝牙地址读取失败";
                    }
                    else
                    {
                        // Later replies are no longer recorded once binding starts. The web call
                        // sends the app user's UUID, the device serial twice, the MAC address and
                        // the firmware version.
                        dataProducer.DataReceived -= DataProducer_DataReceived;

                        response = await WebAPIHelper.BindBracelet(Settings.Instance.UUID, uuid, session.MacAddress, uuid, _versionData.Version);

                        if (response.Code == WebAPIHelper.SUCCEED)
                        {
                            var resp = response.Response as BindMattressResp;

                            if (resp != null)
                            {
                                dataProducer.DataReceived -= DataProducer_DataReceived;

                                _uuid = uuid;

                                var deviceSettings = new DeviceSettings
                                {
                                    UUID = _uuid,
                                    DeviceType = DeviceType.SleepBand,
                                    CurrentVersion = _versionData.Version,
                                    LatestVersion = _latestVersion
                                };

                                // The update reuses the still-open producer. The versions the
                                // helper leaves on deviceSettings become the values that
                                // BindDevice saves.
                                var helper = new DeviceUpdateHelper(_notifyService, _userDialogs, _pageDialogService);
                                errMessage = await helper.UpdateAsync(resp.update, deviceSettings, dataProducer);
                                _currentVersion = deviceSettings.CurrentVersion;
                                _latestVersion = deviceSettings.LatestVersion;
                            }
                        }
                        else
                        {
                            errMessage = response.Message;
                        }
                    }
                }
            }
            else
            {
                errMessage = "连接设备失败";
            }

            // Runs whether or not the device opened or answered, so handlers are removed and the
            // connection is closed on every path.
            dataProducer.Opened -= DataProducer_Opened;
            dataProducer.DataReceived -= DataProducer_DataReceived;
            dataProducer.Close();

            _userDialogs.HideLoading();

            // A non-empty message from any step, including the firmware update, makes the whole
            // add fail.
            if (!string.IsNullOrEmpty(errMessage))
            {
                _notifyService.Long("添加设备失败。" + errMessage);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 设备打开回调，发送版本请求
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataProducer_Opened(object sender, EventArgs e)
        {
            // First step of the handshake started by CheckValidDevice: ask for the firmware
            // version.
            if (sender is IDataProducer dataProducer)
            {
                dataProducer.Send(new BRARENEX.Device.Band.Data.EncodeData
                {
                    DataType = BRARENEX.Device.Band.DataType.Version
                });
            }
        }
        /// <summary>
        /// 设备返回数据回调，是否收到版本数据后发送设备ID请求
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataProducer_DataReceived(object sender, SelreLix.Core.IO.DataReceivedEventArgs e)
        {
            // The DeviceID request is sent only after a version reply, so the ID arrives second.
            // Each new reply replaces the stored one.
            if (e.Data is DecodeVersionData versionData)
            {
                _versionData = versionData;

                if (sender is IDataProducer dataProducer)
                {
                    dataProducer.Send(new BRARENEX.Device.Band.Data.EncodeData
                    {
                        DataType = BRARENEX.Device.Band.DataType.DeviceID
                    });
                }
            }
            else if(e.Data is DecodeDeviceIDData deviceIdData)
            {
                _deviceIdData = deviceIdData;
            }
            else if(e.Data is DecodeUpdateData updateData)
            {
                _updateData = updateData;
            }
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);

            // Stops scan results from reaching this page while it is not shown.
            DataProducerManager.ScanTimeoutElapsed -= DataProducerManager_ScanTimeoutElapsed;
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // The constructor already subscribed for the first arrival, so re-subscribing only on
            // Back keeps one handler attached after each leave and return.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                DataProducerManager.ScanTimeoutElapsed += DataProducerManager_ScanTimeoutElapsed;
            }
        }
        #endregion
    }
}
