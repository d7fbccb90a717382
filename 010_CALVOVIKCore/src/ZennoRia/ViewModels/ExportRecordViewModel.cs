/*
 * Buffers several kinds of measurement records in memory during a session and writes them to an
 * .xlsx workbook on each save. Start sets the session's starting clock time and empties every
 * buffer. The Add methods append records, numbering some of them from their buffer's current
 * count. Save or SaveAsync moves all buffered records out under a lock and passes them to
 * SaveToExcel. SaveToExcel lays each kind side by side at fixed start columns and hands the bytes
 * to the platform save service. Each saved file therefore holds only records added since the
 * previous save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using BRARENEX.Device.Band.Data;
using SelreLix.MindBody.HRV.Model;
using SelreLix.MindBody.MindReading.Model;
using SelreLix.Xamarin.IO;
using SelreLix.Xamarin.Views;
using Sleep;
using Syncfusion.XlsIO;
using Xamarin.Essentials;
using Xamarin.Forms;
using ZennoRia.Models;
using SleepInterventionSystem;

namespace ZennoRia.ViewModels
{
    public class ExportRecordViewModel
    {
        /// <summary>
        /// Set once by the static constructor to a CALVOVIK/ReportFiles/Cache path under the
        /// platform's base folder.
        /// </summary>
        public static string Root { get; set; }

        static ExportRecordViewModel()
        {
            string root = null;
            // On Android the base folder is the SD card folder of the registered file service.
            // Other platforms use the app cache directory.
            if (Device.RuntimePlatform == Device.Android)
            {
                root = DependencyService.Get<SelreLix.Core.IO.File.IFileService>().SDCardFolder;
            }
            else
            {
                root = FileSystem.CacheDirectory;
            }

            Root = Path.Combine(root, "CALVOVIK", "ReportFiles", "Cache");
        }

        /// <summary>
        /// Buffers filled by the Add methods and drained by Save. Clear and Start empty every one
        /// of them.
        /// </summary>
        protected List<HRRecord> _listHR;
        protected List<HRVRecord> _listHRV;
        protected List<SleepRecord> _listSleep;

        protected List<BodyMovementRecord> _listBM;
        protected List<BodyMovementLevelRecord> _listBMLevel;
        protected List<BodyMovementAvgRecord> _listBMAvg;

        protected List<MattressRecord> _listMattress;
        protected List<MattressAvgRecord> _listMattressAvg;

        private List<EnergyRecord> _listEnergy;

        /// <summary>
        /// Clock time at which the session began. ConvertTimeSpan adds it to each energy position.
        /// </summary>
        private TimeSpan _startTime;

        /// <summary>
        /// Guards the snapshot-and-remove step in Save.
        /// </summary>
        protected object _locker = new object();
        
        public ExportRecordViewModel()
        {
            _listHR = new List<HRRecord>();
            _listHRV = new List<HRVRecord>();
            _listSleep = new List<SleepRecord>();

            _listBM = new List<BodyMovementRecord>();
            _listBMLevel = new List<BodyMovementLevelRecord>();
            _listBMAvg = new List<BodyMovementAvgRecord>();

            _listMattress = new List<MattressRecord>();
            _listMattressAvg = new List<MattressAvgRecord>();

            _listEnergy = new List<EnergyRecord>();
        }

        public void Clear()
        {
            _listHR.Clear();
            _listHRV.Clear();
            _listSleep.Clear();

            _listBM.Clear();
            _listBMLevel.Clear();
            _listBMAvg.Clear();

            _listMattress.Clear();
            _listMattressAvg.Clear();

            _listEnergy.Clear();
        }

        /// <summary>
        /// Must run before a session's energy records are added, since ConvertTimeSpan offsets
        /// every position by this value. It also drops anything still unsaved.
        /// </summary>
        internal void Start(TimeSpan startTime)
        {
            _startTime = startTime;

            Clear();
        }

        public void AddHR(TimeSpan time, double hr, double hrCycle, double breathing, double ieRate)
        {
            // ID continues from the buffer's count, so after Save drains the buffer the next file
            // starts again at 1.
            _listHR.Add(new HRRecord
            {
                ID = _listHR.Count + 1,
                CurrentTime_HR = time,
                HR = hr,
                HeartRateCycle = hrCycle,
                Breathing = breathing,
                IERate = ieRate,
            });
        }

        /// <summary>
        /// The records passed in are modified in place. BMID runs 1, 2, 3 when the buffer is empty,
        /// or continues from its count, e.g. 4 and 5 for two records after three already buffered.
        /// </summary>
        public void AddBM(List<BodyMovementRecord> bmCollection)
        {
            if (bmCollection.Count <= 0)
            {
                return;
            }
            foreach (var bm in bmCollection)
            {
                bm.BMID = _listBM.Count + 1;
                _listBM.Add(bm);
            }
        }

        public void AddBMLevel(List<BodyMovementLevelRecord> bmLevelCollection)
        {
            if (bmLevelCollection.Count <= 0)
            {
                return;
            }
            // Level records are appended unchanged, without numbering.
            _listBMLevel.AddRange(bmLevelCollection);
        }

        /// <summary>
        /// bmAvg must hold at least five values. Elements 0 to 4 fill BMAvg1 to BMAvg5, extra
        /// values are ignored, and a null array adds nothing.
        /// </summary>
        public void AddBMAvg(TimeSpan time, double[] bmAvg)
        {
            if (bmAvg == null)
            {
                return;
            }
            _listBMAvg.Add(new BodyMovementAvgRecord
            {
                CurrentTime_BMAvg = time,
                BMAvg1 = bmAvg[0],
                BMAvg2 = bmAvg[1],
                BMAvg3 = bmAvg[2],
                BMAvg4 = bmAvg[3],
                BMAvg5 = bmAvg[4],
            });
        }

        public void AddMattress(List<MattressRecord> collection)
        {
            if (collection.Count <= 0)
            {
                return;
            }

            // Assigns ID the same way AddBM assigns BMID, mutating the caller's records.
            foreach (var item in collection)
            {
                item.ID = _listMattress.Count + 1;
                _listMattress.Add(item);
            }
        }

        /// <summary>
        /// The array order is fixed: index 0 is breathing, 1 is heart rate and 2 is body movement.
        /// At least three values are required, and a null array adds nothing.
        /// </summary>
        public void AddMattressAvg(TimeSpan time, double[] mattressAvg)
        {
            if (mattressAvg == null)
            {
                return;
            }

            _listMattressAvg.Add(new MattressAvgRecord
            {
                CurrentTime_Avg = time,
                BreathingAvg = mattressAvg[0],
                HeartRateAvg = mattressAvg[1],
                BodyMovementAvg = mattressAvg[2],
            });
        }

        /// <summary>
        /// A row is added for the given time either way, so the HRV columns get one row per call.
        /// </summary>
        public void AddHRV(TimeSpan time, HRVModel model, MindReadingModel mindReadingModel, bool isDeviceConnected)
        {
            if (isDeviceConnected)
            {
                _listHRV.Add(new HRVRecord
                {
                    CurrentTime_HRV = time,
                    MeanHR = model.MeanRate,
                    SDNN = model.SDNN,
                    RMSSD = model.RMSSD,
                    SDSD = model.SDSD,
                    PNN50 = model.PNN50,
                    VLI = model.VLI,
                    VAI = model.VAI,
                    SD1 = model.SD1,
                    SD2 = model.SD2,
                    TP = model.TP,
                    VLF = model.VLF,
                    LF = model.LF,
                    HF = model.HF,
                    LFNorm = model.LFNorm,
                    HFNorm = model.HFnorm,
                    LFDivideHF = model.LFDivideHF,
                    ShiYingLevel = (int)mindReadingModel.ShiYingLevel,
                    JijiLevel = (int)mindReadingModel.JijiLevel,
                    ZuKangLevel = (int)mindReadingModel.ZuKangLevel,
                    JinZhangLevel = (int)mindReadingModel.JinZhangLevel,
                });
            }
            else
            {
                // Without a device, every numeric value in this row is -1, where the connected
                // branch takes them from the models.
                _listHRV.Add(new HRVRecord
                {
                    CurrentTime_HRV = time,
                    MeanHR = -1,
                    SDNN = -1,
                    RMSSD = -1,
                    SDSD = -1,
                    PNN50 = -1,
                    VLI = -1,
                    VAI = -1,
                    SD1 = -1,
                    SD2 = -1,
                    TP = -1,
                    VLF = -1,
                    LF = -1,
                    HF = -1,
                    LFNorm = -1,
                    HFNorm = -1,
                    LFDivideHF = -1,
                    ShiYingLevel = -1,
                    JijiLevel = -1,
                    ZuKangLevel = -1,
                    JinZhangLevel = -1,
                });
            }
        }

        public void AddSleep(SleepChangeEventArgs e)
        {
            _listSleep.Add(new SleepRecord
            {
                AmplitudeSign = e.AmplitudeSign,
                Rate1 = e.Rate1,
                Rate2 = e.Rate2,
                HighWave = e.HighWave,
                LowWave = e.LowWave,
                SleepStages = e.SleepStages,
            });
        }


        /// <summary>
        /// The elapsed position becomes a clock time of day through ConvertTimeSpan. Only the level
        /// values are stored, not the raw states.
        /// </summary>
        public void AddEnergy(TimeSpan position, EnergyModel energyModel)
        {
            this._listEnergy.Add(new EnergyRecord
            {
                RealTime = ConvertTimeSpan(position),
                Emotional_Changes_State_Level = energyModel.Emotional_Changes_State_Level,
                Fatigue_State_2_Level = energyModel.Fatigue_State_2_Level,
                Focused_Learning_State_Level = energyModel.Focused_Learning_State_Level,
                Rate_Of_Change_2_Level = energyModel.Rate_Of_Change_2_Level,
                QiFuXinTai = energyModel.QiFuXinTai_State_Level,
                DiMiZhuangTai = energyModel.DiMiZhuangTai_State_Level,
                FuNengLiangZhuangTai = energyModel.FuNengLiangZhuangTai_State_Level,
            });
        }

        /// <summary>
        /// 实时连续2天会出现计时问题，如果计时时间超过24小持时，则按2天2天的计算。
        /// </summary>
        internal TimeSpan ConvertTimeSpan(TimeSpan currentTime)
        {
            // Worked example: a start of 23:00:00 plus a position of 02:30:00 gives 1.01:30:00.
            // Days is 1, so the day part is dropped and 01:30:00 is returned.
            var time = _startTime.Add(currentTime);

            if (time.Days >= 1)
            {
                time = new TimeSpan(time.Hours, time.Minutes, time.Seconds);
            }

            return time;
        }

        public Task SaveAsync()
        {
            // Runs the whole Save on a pool thread. Excel failures are reported by SaveToExcel's
            // message box, not through the returned task.
            return Task.Run(() =>
            {
                Save();
            });
        }

        public void Save()
        {
            HRRecord[] listHR = null;
            HRVRecord[] listHRV = null;
            SleepRecord[] listSleep = null;

            BodyMovementRecord[] listBM = null;
            BodyMovementLevelRecord[] listBMLevel = null;
            BodyMovementAvgRecord[] listBMAvg = null;

            MattressRecord[] listMattress = null;
            MattressAvgRecord[] listMattressAvg = null;

            EnergyRecord[] listEnergy = null;

            // Each non-empty buffer is copied to an array and that many items are removed under
            // the lock, so the Excel work runs outside it. An empty buffer leaves its array null,
            // which SaveToExcel skips.
            lock (this._locker)
            {
                if (_listHR.Count > 0)
                {
                    listHR = _listHR.ToArray();
                    _listHR.RemoveRange(0, listHR.Length);
                }
                if (_listHRV.Count > 0)
                {
                    listHRV = _listHRV.ToArray();
                    _listHRV.RemoveRange(0, listHRV.Length);
                }
                if (_listSleep.Count > 0)
                {
                    listSleep = _listSleep.ToArray();
                    _listSleep.RemoveRange(0, listSleep.Length);
                }

                if (_listBM.Count > 0)
                {
                    listBM = _listBM.ToArray();
                    _listBM.RemoveRange(0, listBM.Length);
                }
                if (_listBMLevel.Count > 0)
                {
                    listBMLevel = _listBMLevel.ToArray();
                    _listBMLevel.RemoveRange(0, listBMLevel.Length);
                }
                if (_listBMAvg.Count > 0)
                {
                    listBMAvg = _listBMAvg.ToArray();
                    _listBMAvg.RemoveRange(0, listBMAvg.Length);
                }

                if (_listMattress.Count > 0)
                {
                    listMattress = _listMattress.ToArray();
                    _listMattress.RemoveRange(0, listMattress.Length);
                }
                if (_listMattressAvg.Count > 0)
                {
                    listMattressAvg = _listMattressAvg.ToArray();
                    _listMattressAvg.RemoveRange(0, listMattressAvg.Length);
                }

                if (_listEnergy.Count > 0)
                {
                    listEnergy = _listEnergy.ToArray();
                    _listEnergy.RemoveRange(0, listEnergy.Length);
                }
            }
            SaveToExcel(listHR, listHRV, listSleep, listBM, listBMAvg, listMattress, listMattressAvg, listBMLevel, listEnergy);
        }


        protected void SaveToExcel(HRRecord[] listHR, HRVRecord[] listHRV, SleepRecord[] listSleep, BodyMovementRecord[] listBM, BodyMovementAvgRecord[] listBMAvg,
            MattressRecord[] listMattress, MattressAvgRecord[] listMattressAvg, BodyMovementLevelRecord[] listBMLevel, EnergyRecord[] listEnergy)
        {
            // When every list is null, no file is created.
            if (listHR == null && listHRV == null && listSleep == null && listBM == null && listBMAvg == null && listMattress == null && listMattressAvg == null && listBMLevel == null && listEnergy == null)
            {
                return;
            }
            try
            {
                using (var engine = new ExcelEngine())
                {
                    var application = engine.Excel;
                    application.DefaultVersion = ExcelVersion.Excel2007;
                    // The name uses the current local time to the second as yyyyMMddHHmmss, so
                    // files sort by save time.
                    string file = $"{DateTime.Now:yyyyMMddHHmmss}.xlsx";

                    Assembly assembly = typeof(App).GetTypeInfo().Assembly;
                    Stream fileStream = assembly.GetManifestResourceStream(file);

                    // All record kinds share the workbook's single worksheet.
                    var workbook = application.Workbooks.Create(1);
                    var sheet = workbook.Worksheets[0];

                    // Each kind is imported with a header row in row 1, starting at its own
                    // column, and the starts are spaced by property count. HRRecord has six
                    // properties, so HRVRecord starts at column 7. Its 21 properties end at column
                    // 27, before SleepRecord at 28. Adding a property to a record type means
                    // moving every later start column.
                    if (listHR != null)
                    {
                        sheet.ImportData(listHR, 1, 1, true);
                    }
                    if (listHRV != null)
                    {
                        sheet.ImportData(listHRV, 1, 7, true);
                    }
                    if (listSleep != null)
                    {
                        sheet.ImportData(listSleep, 1, 28, true);
                    }
                    if (listBM != null)
                    {
                        // Columns 34 to 41 are left for body-movement records, whose properties
                        // partly come from Sleep.BM.
                        sheet.ImportData(listBM, 1, 34, true);
                    }
                    if (listBMAvg != null)
                    {
                        sheet.ImportData(listBMAvg, 1, 42, true);
                    }
                    if (listMattress != null)
                    {
                        sheet.ImportData(listMattress, 1, 48, true);
                    }
                    if (listMattressAvg != null)
                    {
                        // MattressRecord's 18 properties fill columns 48 to 65, so the four
                        // average columns start at 66.
                        sheet.ImportData(listMattressAvg, 1, 66, true);
                    }
                    if (listEnergy != null)
                    {
                        sheet.ImportData(listEnergy, 1, 70, true);
                    }

                    // Level records come last at column 78, after the eight energy columns that
                    // start at 70.
                    if (listBMLevel != null)
                    {
                        sheet.ImportData(listBMLevel, 1, 78, true);
                    }

                    sheet.UsedRange.AutofitColumns();

                    // The workbook is written to memory, then passed with the file name to the
                    // platform ISave service, which decides where it is stored.
                    MemoryStream mStream = new MemoryStream();
                    workbook.SaveAs(mStream);
                    workbook.Close();

                    DependencyService.Get<ISave>().SaveFile(mStream, file, null);

                }
            }
            catch (Exception ex)
            {
                // The message is sent to the main thread because Save can run on a pool thread
                // through SaveAsync.
                Device.BeginInvokeOnMainThread(() =>
                {
                    MessageBox.Show($"保存数据失败。\r\nMessage: {ex.Message}\r\nStackTrace: {ex.StackTrace}");
                });
            }
        }
    }

    /// <summary>
    /// Row type for the first block of columns. ID and the time are set by AddHR.
    /// </summary>
    public class HRRecord
    {
        public int ID { get; set; }

        public TimeSpan CurrentTime_HR { get; set; }

        public double HR { get; set; }
        public double HeartRateCycle { get; set; }
        public double Breathing { get; set; }
        public double IERate { get; set; }
    }

    public class SleepRecord
    {
        public double AmplitudeSign { get; set; }
        public double Rate1 { get; set; }
        public double Rate2 { get; set; }
        public double HighWave { get; set; }
        public double LowWave { get; set; }
        public int SleepStages { get; set; }
    }

    public class HRVRecord
    {
        public TimeSpan CurrentTime_HRV { get; set; }

        public double MeanHR { get; set; }
        public double SDNN { get; set; }
        public double RMSSD { get; set; }
        public double SDSD { get; set; }
        public double PNN50 { get; set; }
        public double VLI { get; set; }
        public double VAI { get; set; }
        public double SD1 { get; set; }
        public double SD2 { get; set; }
        public float TP { get; set; }
        public float VLF { get; set; }
        public float LF { get; set; }
        public float HF { get; set; }
        public float LFNorm { get; set; }
        public float HFNorm { get; set; }
        public float LFDivideHF { get; set; }

        [DisplayName("心理适应")]
        public int ShiYingLevel { get; set; }

        [DisplayName("积极思考")]
        public int JijiLevel { get; set; }

        [DisplayName("心理阻抗")]
        public int ZuKangLevel { get; set; }

        [DisplayName("情绪波动")]
        public int JinZhangLevel { get; set; }
    }

    /// <summary>
    /// Adds a running BMID, a time and a simulation flag to the fields of the base Sleep.BM.
    /// </summary>
    public class BodyMovementRecord : Sleep.BM
    {
        public int BMID { get; set; }
        public TimeSpan CurrentTime_BM { get; set; }
        public bool IsSimulation { get; set; }
    }

    public class BodyMovementAvgRecord
    {
        public TimeSpan CurrentTime_BMAvg { get; set; }
        public double BMAvg1 { get; set; }
        public double BMAvg2 { get; set; }
        public double BMAvg3 { get; set; }
        public double BMAvg4 { get; set; }
        public double BMAvg5 { get; set; }
    }

    /// <summary>
    /// Filled by AddMattress, which sets ID. All other values arrive from the caller.
    /// </summary>
    public class MattressRecord
    {
        [DisplayName("床垫实时序号")]
        public int ID { get; set; }

        [DisplayName("实时时间")]
        public TimeSpan CurrentTime { get; set; }

        [DisplayName("模拟数据")]
        public bool IsSimulation { get; set; }

        [DisplayName("数据1")]
        public int Data1 { get; set; }
        [DisplayName("数据2")]
        public int Data2 { get; set; }
        [DisplayName("数据3")]
        public int Data3 { get; set; }
        [DisplayName("振动波")]
        public int Data4 { get; set; }
        [DisplayName("脉冲波")]
        public int Data5 { get; set; }
        [DisplayName("呼吸波")]
        public int Data6 { get; set; }
        [DisplayName("体动波")]
        public int Data7 { get; set; }
        [DisplayName("震动叫醒")]
        public int Data8 { get; set; }
        [DisplayName("离床监测")]
        public int Data9 { get; set; }
        [DisplayName("呼吸频率")]
        public int Data10 { get; set; }
        [DisplayName("静态心率")]
        public int Data11 { get; set; }
        [DisplayName("尿湿监测")]
        public int Data12 { get; set; }
        [DisplayName("呼吸暂停")]
        public int Data13 { get; set; }
        [DisplayName("体动指数")]
        public int Data14 { get; set; }
        [DisplayName("床震动")]
        public int Data15 { get; set; }
    }

    public class MattressAvgRecord
    {
        [DisplayName("床垫平均数据时间")]
        public TimeSpan CurrentTime_Avg { get; set; }

        [DisplayName("平均心率")]
        public double HeartRateAvg { get; set; }
        [DisplayName("平均呼吸")]
        public double BreathingAvg { get; set; }
        [DisplayName("平均体动")]
        public double BodyMovementAvg { get; set; }
    }


    public class BodyMovementLevelRecord
    {
        [DisplayName("真实时间")]
        public TimeSpan CurrentRealTime { get; set; }

        [DisplayName("模拟数据")]
        public bool IsSimulation { get; set; }

        [DisplayName("震动等级")]
        public int BMLevel { get; set; }
    }

    /// <summary>
    /// Holds the level values from EnergyModel. RealTime is a clock time from ConvertTimeSpan, with
    /// any whole days removed.
    /// </summary>
    public class EnergyRecord
    {
        [DisplayName("记录时间")]
        public TimeSpan RealTime { get; set; }
        [DisplayName("精力变化")]
        public int Rate_Of_Change_2_Level { get; set; }
        [DisplayName("疲劳指数")]
        public int Fatigue_State_2_Level { get; set; }
        [DisplayName("专注状态")]
        public int Focused_Learning_State_Level { get; set; }
        [DisplayName("情绪变化")]
        public int Emotional_Changes_State_Level { get; set; }
        [DisplayName("起伏心态")]
        public int QiFuXinTai { get; set; }
        [DisplayName("低迷状态")]
        public int DiMiZhuangTai { get; set; }
        [DisplayName("负能量状态")]
        public int FuNengLiangZhuangTai { get; set; }
    }
}
