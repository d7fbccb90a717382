/*
 * Accumulates one session's analyser and state events into a single BraceletReport row and writes
 * it through DbContext. The constructor subscribes to position, state and wave events. State
 * events at a whole-minute position call Update, which recomputes the report from all samples so
 * far and then inserts or updates the row. Start must run before the first Update, because Report
 * is null until then. Save detaches the handlers and writes one last time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SelreLix.MindBody.Core;
using MindReadingBand.Data;
using CALVOVIK.Core.DAL;
using CALVOVIK.Core.ViewModels;

namespace MindReadingBand.Helpers
{
    public class ReportSaver
    {
        private CALVOVIKViewModel _calvovikViewModel;
        public BraceletReport Report { get; set; }
        /// <summary>
        /// Session-wide counts of anxiety levels 1–3 and depression levels 1–3; they are never
        /// reset, so the percentages cover the whole session.
        /// </summary>
        private int urgentCount;
        private int tensionCount;
        private int anxietyCount;
        private int depressionCount;
        private int dismayCount;
        private int sluggishCount;
        /// <summary>
        /// Flag histories; Update sets each report flag to 1 if any entry equals 1.
        /// </summary>
        List<sbyte?> hbqx;
        List<sbyte?> ylqx;
        List<sbyte?> jlqx;
        List<sbyte?> yalqx;
        List<sbyte?> qxshqx;
        List<int> qfxt;
        List<int> dmxt;
        List<int> fnlxt;
        /// <summary>
        /// One sample per state event, averaged by Update.
        /// </summary>
        List<double> hrCollection;
        List<double> oxyCollection;
        readonly SemaphoreSlim _saving = new SemaphoreSlim(1, 1);   // one row: the minute's update and the last save do not both insert

        public ReportSaver(CALVOVIKViewModel calvovikViewModel)
        {
            _calvovikViewModel = calvovikViewModel;
            _calvovikViewModel.ProcessController.PositionChanged += ProcessController_PositionChanged;
            _calvovikViewModel.StateAssessment.State_Event += StateAssessment_State_Event;
            _calvovikViewModel.WaveAnalyser.OnAnalyzeCompleted += WaveAnalyser_OnAnalyzeCompleted;

            hbqx = new List<sbyte?>();
            ylqx = new List<sbyte?>();
            jlqx = new List<sbyte?>();
            yalqx = new List<sbyte?>();
            qxshqx = new List<sbyte?>();
            qfxt = new List<int>();
            dmxt = new List<int>();
            fnlxt = new List<int>();
            hrCollection = new List<double>();
            oxyCollection = new List<double>();
        }

        TimeSpan _currentTime;
        private void ProcessController_PositionChanged(object sender, ProcessPositionChangedEventArgs e)
        {
            // Only positions on a 10-second step are kept, so _currentTime lags the position by up
            // to 9 seconds and its Seconds is 0, 10, ... or 50.
            if (e.Position.Seconds % 10 == 0)
                _currentTime = e.Position;
        }

        private void WaveAnalyser_OnAnalyzeCompleted(object sender, BRARENEX.Standard.HrvModulePlugin.Models.WaveResult e)
        {
            hbqx.Add(e.TypeA);
            ylqx.Add(e.WorryTrait);
            jlqx.Add(e.AnxietyTrait);
            yalqx.Add(e.TypeD);
            qxshqx.Add(e.Neuroticism);
        }
        /// <summary>
        /// async void: the event source does not wait for the database write.
        /// </summary>
        private async void StateAssessment_State_Event(BRARENEX.Bracelet.State.StateParameter.Output_State _return)
        {
            int anxiety = _return.Anxiety_State_Level;
            switch (anxiety)
            {
                case 1:
                    urgentCount += 1;
                    break;
                case 2:
                    tensionCount += 1;
                    break;
                case 3:
                    anxietyCount += 1;
                    break;
            }
           
            int depression= _return.Depression_State_Level;
            switch (depression)
            {
                case 1:
                    depressionCount += 1;
                    break;
                case 2:
                    dismayCount += 1;
                    break;
                case 3:
                    sluggishCount += 1;
                    break;
            }

            qfxt.Add(_return.QiFuXinTai_State_Level);
            dmxt.Add(_return.DiMiZhuangTai_State_Level);
            fnlxt.Add(_return.FuNengLiangZhuangTai_State_Level);
            
            hrCollection.Add(_calvovikViewModel.MindReadingViewModel.HRVViewModel.InnerModel.HeartRate);
            oxyCollection.Add(_calvovikViewModel.InnerModel.BloodOxygen);

            // Every state event that arrives while _currentTime still holds a whole minute
            // triggers a write, so one minute can produce several writes.
            if (_currentTime.Seconds == 0)
                await Update();
        }
        public void Start(string uuid,string deviceId)
        {
            // Id stays 0 here, so the first Update inserts the row.
            Report = new BraceletReport
            {
                user_uuid = uuid,
                bracelet_id = deviceId,
                start_time = _calvovikViewModel.ProcessController.StartTime,
            };
        }
        async Task Update()
        {
            Report.end_time = Report.start_time.Add(_currentTime);

            if (urgentCount == 0 && tensionCount == 0 && anxietyCount == 0)
                Report.urgent = Report.tension = Report.anxiety = 0;
            else
            {
                var all = urgentCount + tensionCount + anxietyCount;
                // Integer division truncates, and anxiety takes the remainder so the three add up
                // to 100: counts 1, 1, 1 give 33, 33, 34.
                Report.urgent = urgentCount * 100 / all;
                Report.tension = tensionCount * 100 / all;
                Report.anxiety = 100 - Report.urgent - Report.tension;
            }

            if (depressionCount == 0 && dismayCount == 0 && sluggishCount == 0)
                Report.depression = Report.dismay = Report.sluggish = 0;
            else
            {
                var all = depressionCount + dismayCount + sluggishCount;
                Report.depression = depressionCount * 100 / all;
                Report.dismay = dismayCount * 100 / all;
                Report.sluggish = 100 - Report.depression - Report.dismay;
            }

            // Null entries never equal 1, so a history of only nulls and zeros gives 0.
            Report.hbqx = hbqx.Any(hb => hb == 1) ? 1 : 0;
            Report.ylqx = ylqx.Any(yl => yl == 1) ? 1 : 0;
            Report.jlqx = jlqx.Any(jl => jl == 1) ? 1 : 0;
            Report.yalqx = yalqx.Any(yal => yal == 1) ? 1 : 0;
            Report.qxshqx = qxshqx.Any(qxsh => qxsh == 1) ? 1 : 0;
            Report.qfxt = qfxt.Any(qf => qf == 1) ? 1 : 0;
            Report.dmxt = dmxt.Any(dm => dm == 1) ? 1 : 0;
            Report.fnlxt = fnlxt.Any(fnl => fnl == 1) ? 1 : 0;

            // The cast truncates, so an average of 72.8 stores 72; with no samples, 0 is stored.
            Report.hr_avg =(short) (hrCollection.Count > 0 ? hrCollection.Average() : 0);
            Report.oxy = oxyCollection.Count > 0 ? oxyCollection.Average() : 0;

            await _saving.WaitAsync();
            try
            {
                // Inside the lock, a nonzero Id means the row was already inserted, so later calls
                // update it.
                if (Report.Id == 0)
                    await DbContext.Instance.AddEntity(Report);
                else
                    await DbContext.Instance.UpdateEntity(Report);
            }
            finally
            {
                _saving.Release();
            }
        }
        public async Task Save()
        {
            // Handlers are removed first so that no new state event starts a write after this
            // point.
            _calvovikViewModel.ProcessController.PositionChanged -= ProcessController_PositionChanged;
            _calvovikViewModel.StateAssessment.State_Event -= StateAssessment_State_Event;
            _calvovikViewModel.WaveAnalyser.OnAnalyzeCompleted -= WaveAnalyser_OnAnalyzeCompleted;

            // Uses the exact position rather than the 10-second step, so end_time reflects the
            // real stop.
            _currentTime = _calvovikViewModel.ProcessController.Position;
            await Update();
        }
    }
}
