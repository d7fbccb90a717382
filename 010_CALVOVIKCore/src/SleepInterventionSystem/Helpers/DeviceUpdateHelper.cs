/*
 * Runs a firmware update for a mattress device over an IDataProducer connection. UpdateAsync asks
 * the user to confirm, or only informs them when the update is forced. It then requests the device
 * version, waits for the reply and, if the version differs, downloads each package, sends it in
 * 20-byte frames and waits for the device's update result. The event handlers and the polling
 * loops talk only through the instance fields, so one instance should drive one update at a time.
 * The returned text is empty on success and when the user declines, and otherwise holds the reason
 * for the failure.
 */
using Acr.UserDialogs;
using BRARENEX.Device.Band;
using BRARENEX.Device.Band.Codec;
using BRARENEX.Device.Band.Data;
using BRARENEX.Standard.MattressUpdatePlugin;
using SelreLix.Core.Codec;
using SelreLix.Core.IO;
using SelreLix.Core.IO.BLE;
using SelreLix.Core.Services;
using SelreLix.IO.Xamarin.BLE;
using Prism.Services;
using SleepInterventionSystem.Models;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace SleepInterventionSystem.Helpers
{
    /// <summary>
    /// 升级助手
    /// </summary>
    public class DeviceUpdateHelper
    {
        #region 属性
        /// <summary>
        /// Holds the first failure text. Later steps skip their work once it is set, and it becomes
        /// the return value.
        /// </summary>
        private string _errMessage = string.Empty;

        /// <summary>
        /// Set once every frame of a package has been sent, so that an Opened event from a
        /// reconnect between packages does not send a fresh version request.
        /// </summary>
        private bool _updateDataSent = false;
        /// <summary>
        /// Set by DataProducer_DataReceived and polled by UpdateAsync; it stays null until the
        /// device answers the version request.
        /// </summary>
        private DecodeVersionData _versionData = null;
        private DecodeDeviceIDData _deviceIdData = null;
        /// <summary>
        /// Set by DataProducer_DataReceived with the device's result for the package just sent, and
        /// polled after each package.
        /// </summary>
        private DecodeUpdateData _updateData = null;

        private INotifyService _notifyService = null;
        private IUserDialogs _userDialogs = null;
        private IPageDialogService _pageDialogService = null;
        #endregion

        #region 构造方法
        public DeviceUpdateHelper(INotifyService notifyService, IUserDialogs userDialogs, IPageDialogService pageDialogService)
        {
            _notifyService = notifyService;
            _userDialogs = userDialogs;
            _pageDialogService = pageDialogService;
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 升级
        /// </summary>
        /// <returns>返回null表示成功，其它表示失败，并返回了失败原因</returns>
        public async Task<string> UpdateAsync(UpdateResp update, DeviceSettings deviceSettings)
        {
            // These are preconditions: without a stored UUID and endpoint, nothing is opened or
            // sent, and a fixed message is returned.
            if (deviceSettings == null || string.IsNullOrEmpty(deviceSettings.UUID) || deviceSettings.EndPoint == null)
            {
                return "请先添加设备。";
            }

            IEndPoint endPoint = null;
            // The direct cast assumes the stored endpoint is a BLEEndPoint; any other type throws
            // InvalidCastException here rather than reaching the null check.
            endPoint = Settings.GetMattressEndPoint(((BLEEndPoint)deviceSettings.EndPoint).DeviceGuid);

            if (endPoint == null)
            {
                return "暂不支持该连接方式。";
            }

            // Builds a new producer with AutoReconnect off and passes isDataProducerOpened as
            // false, so the overload opens the connection itself and sends the version request
            // from the Opened handler.
            return await UpdateAsync(update, deviceSettings, new BLEDataProducer(endPoint, new DataDecoder(), new DataEncoder()) { AutoReconnect = false }, false);
        }
        /// <summary>
        /// 升级
        /// </summary>
        /// <returns>返回null表示成功，其它表示失败，并返回了失败原因</returns>
        public async Task<string> UpdateAsync(UpdateResp update, DeviceSettings deviceSettings, IDataProducer dataProducer, bool isDataProducerOpened = true)
        {
            if (dataProducer == null)
            {
                return "请确认蓝牙已经打开。";
            }

            // An update counts as available only when the response has a URL; otherwise the else
            // branch records the current version as the latest one.
            if (update != null && !string.IsNullOrEmpty(update.url))
            {
                // LatestVersion is recorded before the prompt, so it is kept even if the user
                // declines.
                deviceSettings.LatestVersion = update.version;

                var shouldUpdate = true;

                // 是否强制升级
                if (!Convert.ToBoolean(update.is_force))
                {
                    // 非强制升级
                    shouldUpdate = await _pageDialogService.DisplayAlertAsync("发现新固件", update.memo, "升级", "暂不升级");
                }
                else
                {
                    // 强制升级
                    await _pageDialogService.DisplayAlertAsync("发现新固件", update.memo, "升级");
                }

                // Declining returns here, before any handler is attached and before the producer
                // is closed at the end.
                if (shouldUpdate == false)
                {
                    return string.Empty;
                }
                
                _userDialogs.ShowLoading("固件升级中，请耐心等待...");

                // Shared state is reset so that replies or errors from an earlier run on this
                // instance are not taken as answers to this one.
                _versionData = null;
                _deviceIdData = null;

                _updateData = null;

                _updateDataSent = false;
                _errMessage = string.Empty;

                Stopwatch watch = new Stopwatch();
                
                // The handler is attached before the version request goes out, so a fast reply
                // cannot be missed.
                dataProducer.DataReceived += DataProducer_DataReceived;

                if (isDataProducerOpened == true)
                {
                    await GetVersionData(dataProducer);
                }
                else
                {
                    // For a closed producer, the version request is sent from the Opened handler
                    // once the connection is up, rather than here.
                    dataProducer.Opened += DataProducer_Opened;
                    
                    var openResult = await dataProducer.Open();

                    if (openResult == false)
                    {
                        _errMessage = "无法连接设备，请确认已打开蓝牙且设备已接通电源。";
                    }
                }

                if (string.IsNullOrEmpty(_errMessage))
                {
                    // Polls once a second until a version reply arrives or a little over 10
                    // seconds pass, which is about 11 checks.
                    await Task.Run(async () =>
                    {
                        watch.Restart();

                        while (_versionData == null && watch.ElapsedMilliseconds <= 10000)
                        {
                            await Task.Delay(1000);
                        }

                        watch.Stop();
                    });
                
                    if (_versionData == null)
                    {
                        // 获取不到版本信息，请自行升级
                        _errMessage = "无法获取到设备版本信息";
                    }

                    else
                    {
                        deviceSettings.CurrentVersion = _versionData.Version;

                        // Versions are compared as plain values; when they are equal, nothing is
                        // sent and the run ends with no error.
                        if (_versionData.Version != update.version)
                        {
                            await DownloadAndSendUpdateDataPackAsync(dataProducer, update);

                            // A null result here means the result wait timed out, or the download
                            // loop broke off before a result arrived.
                            if (_updateData == null)
                            {
                                _errMessage = "获取不到固件升级结果，请稍后再试";
                            }
                            else
                            {
                                // Only the result of the last package to answer is checked,
                                // because every package resets _updateData before it is sent.
                                if (_updateData.IsSucceed == false)
                                {
                                    _errMessage = "升级固件失败，请重新升级";
                                }
                                else
                                {
                                    deviceSettings.CurrentVersion = update.version;
                                    WebAPIHelper.UpdateMattressDevice(deviceSettings.UUID, deviceSettings.CurrentVersion);
                                }                       
                            }
                        }
                    }
                }                
            }
            else
            {
                deviceSettings.LatestVersion = deviceSettings.CurrentVersion;
            }

            // Detaching both handlers keeps a producer that is reused later from writing into this
            // helper's fields.
            dataProducer.Opened -= DataProducer_Opened;
            dataProducer.DataReceived -= DataProducer_DataReceived;
            
            await dataProducer.Close();
            dataProducer = null;
                        
            return _errMessage;
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// Each payload is tested first as a version reply and then as an update result; payloads
        /// of any other type are ignored.
        /// </summary>
        private void DataProducer_DataReceived(object sender, SelreLix.Core.IO.DataReceivedEventArgs e)
        {
            var versionResponse = e.Data as DecodeVersionData;

            if (versionResponse != null)
            {
                _versionData = versionResponse;
                return;
            }

            var updateResponse = e.Data as DecodeUpdateData;

            if (updateResponse != null)
            {
                _updateData = updateResponse;
            }
        }

        /// <summary>
        /// Sends the version request on each Opened event until a package has been fully sent.
        /// </summary>
        private async void DataProducer_Opened(object sender, EventArgs e)
        {
            var dataProducer = sender as IDataProducer;

            if (dataProducer != null && _updateDataSent == false)
            {
                await GetVersionData(dataProducer);
            }
        }
        
        private async Task DownloadAndSendUpdateDataPackAsync(IDataProducer dataProducer, UpdateResp update)
        {
            // Each ';'-separated URL is a separate package and is sent in order. For example,
            // "a;b" gives two packages, each sent and answered before the next one starts.
            var urls = update.url.Split(';');
            Stopwatch watch = new Stopwatch();

            for (int i = 0; i < urls.Length; i++)            
            {
                // Per-package reset, so the result wait below sees only the reply to this package.
                _updateDataSent = false;
                _updateData = null;

                byte[] updatePack;

                try
                {
                    // Any exception from the download or encoding step stops all remaining
                    // packages and sets the download error.
                    updatePack = Encoder.GetUpdateDataPack(await Downloader.DownloadUpdatePackAsync(urls[i], 100));
                }
                catch
                {
                    _errMessage = "下载固件失败，请确认网络连接正常后再试";
                    break;
                }

                // A null or empty package is skipped without an error, and the loop moves on to
                // the next URL.
                if (string.IsNullOrEmpty(_errMessage) && updatePack != null && updatePack.Length > 0)
                {
                    var updateBytes = new byte[20];

                    int index = 0;

                    // The bound Length - 19 copies only full 20-byte windows. For a 45-byte
                    // package, frames start at 0 and 20, leaving index at 40 for the tail.
                    for (index = 0; index < updatePack.Length - 19; index += 20)
                    {
                        Array.Copy(updatePack, index, updateBytes, 0, updateBytes.Length);

                        await dataProducer.Send(new EncodeData()
                        {
                            DataType = DataType.Update,
                            Data = new EncodeUpdateData() { UpdateData = updateBytes }
                        });
                    }

                    // Sends the remainder in a shorter frame: 5 bytes in the 45-byte example. A
                    // length that is a multiple of 20 leaves nothing to send here.
                    if (index < updatePack.Length)
                    {
                        updateBytes = new byte[updatePack.Length - index];

                        Array.Copy(updatePack, index, updateBytes, 0, updateBytes.Length);

                        await dataProducer.Send(new EncodeData()
                        {
                            DataType = DataType.Update,
                            Data = new EncodeUpdateData() { UpdateData = updateBytes }
                        });
                    }

                    // Set before the wait and before any reconnect, so the Opened handler stays
                    // quiet during the reopen below.
                    _updateDataSent = true;

                    // 此步骤非常重要，用于等到下位机升级成功。否则接下来的步骤将无效。
                    await Task.Run(async () =>
                    {
                        // Waits about a minute for the device's result, checking every 5 seconds.
                        watch.Restart();

                        while (watch.ElapsedMilliseconds <= 60000 && _updateData == null)
                        {
                            await Task.Delay(5000);
                        }

                        watch.Stop();
                    });

                    // No reply within the wait stops the remaining packages. A reply with
                    // IsSucceed false does not stop them.
                    if (_updateData == null)
                    {
                        break;
                    }

                    // Between packages, but not after the last one, the connection is closed and,
                    // after 5 seconds, opened again.
                    if (i < urls.Length - 1)
                    {
                        await dataProducer.Close();
                        await Task.Delay(5000);
                        await dataProducer.Open();
                    }
                }
            }
        }

        /// <summary>
        /// 获取当前版本信息
        /// </summary>
        private async Task GetVersionData(IDataProducer dataProducer)
        {
            // The version request carries no payload; the reply comes back through
            // DataProducer_DataReceived.
            await dataProducer.Send(new EncodeData() { DataType = DataType.Version });
        }
        #endregion
    }
}
