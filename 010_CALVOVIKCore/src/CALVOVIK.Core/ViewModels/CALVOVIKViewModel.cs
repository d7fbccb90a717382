/*
 * Runs the measurement pipeline for one session. AddDataInner accepts band samples, stores blood
 * oxygen on the model and forwards heart rate and beat interval to MindReadingViewModel. Its HRV
 * updates are pushed into WaveAnalyser, and each analysis result is combined with the mind-reading
 * levels and the latest heart-rate and body-movement windows and given to StateAssessment, whose
 * output sets the model's energy level. On every PositionChanged tick the class buffers one
 * heart-rate value and five body-movement values. When the position's seconds are a multiple of
 * ten, it seals those buffers into windows of exactly 10 and 50 values. Start subscribes to the
 * ticks and Stop unsubscribes and disposes the analyser and assessment.
 */
using System.Collections.Generic;
using System.Linq;
using ZennoRia.Data;
using BRARENEX.Device.Band.Data;
using BRARENEX.Standard.HrvModulePlugin;
using BRARENEX.Standard.HrvModulePlugin.Models;
using BRARENEX.Standard.HrvModulePlugin.ViewModels;
using BRARENEX.Standard.WaveCalculatorPlugin;
using SelreLix.Core.Codec;
using SelreLix.MindBody.Core;
using SelreLix.MindBody.HRV.Model;
using SelreLix.MindBody.HRV.ViewModel;
using SelreLix.MindBody.MindReading.Model;
using SelreLix.MindBody.MindReading.ViewModel;
using System;
using BRARENEX.Bracelet.State;
using MindReadingBand.Enums;
using SleepInterventionSystem.ViewModels;
using CALVOVIK.Core.Enums;
using CALVOVIK.Core.Models;
using StateParameter = BRARENEX.Bracelet.State.StateParameter;

namespace CALVOVIK.Core.ViewModels
{
    /// <summary>
    /// 生物反馈业务，核心ViewModel
    /// </summary>
    public class CALVOVIKViewModel : DefaultMindBodyViewModelBase<CALVOVIKModel>
    {
        /// <summary>
        /// 实现数据刷新间隔，单位毫秒
        /// </summary>
        private const int SHIYING_INTERVAL = 600;

        /// <summary>
        /// 当前秒内最后一个脑电心率数据
        /// </summary>
        private DecodeData _currentDecodeData;

        /// <summary>
        /// HRV算法Model
        /// </summary>
        private HRVModel _hrvModel;

        /// <summary>
        /// 脑电波算法Model
        /// </summary>
        private MindReadingModel _mindReadingModel;

        /// <summary>
        /// 脑电波算法ViewModel
        /// </summary>
        public MindReadingViewModel MindReadingViewModel { get; }

        /// <summary>
        /// 数据分析器
        /// </summary>
        public WaveAnalyser WaveAnalyser { get; }

        /// <summary>
        /// 指数计算
        /// </summary>
        public StateAssessment StateAssessment { get; }

        /// <summary>
        /// 语言
        /// </summary>
        internal Language Language { get; }

        /// <summary>
        /// The buffers are allocated before any event is subscribed, so the first tick or sample
        /// always finds non-null lists.
        /// </summary>
        internal CALVOVIKViewModel(IProcessController processController, IWaveCalculator waveCalculator, int mode, string dictionary, Language language)
            : base(processController)

        {
            _bmNewCollection = new List<double>();
            _tempBMNewCollection = new List<double>();
            _tempSecBMNewCollection = new List<double>();
            _hrCollection = new List<double>();
            _tempHRCollection = new List<double>();
            Language = language;

            // 脑电波心率算法，只计算Hrv

            MindReadingViewModel = new MindReadingViewModel(processController, SHIYING_INTERVAL);
            MindReadingViewModel.HRVViewModel.IsBreathingValid = false;
            // Every HRV update becomes one Hrv entry in WaveAnalyser; see
            // HRVViewModel_HRVDataUpdated.
            MindReadingViewModel.HRVViewModel.HRVDataUpdated += HRVViewModel_HRVDataUpdated;
            // The inner models are cached so the handlers can read current SDNN, LF, ShiYingLevel
            // and similar values without going through the view model.
            _hrvModel = MindReadingViewModel.HRVViewModel.InnerModel;
            _mindReadingModel = MindReadingViewModel.InnerModel;

            // 实例化数据分析器
            int age = new DateTime(DateTime.Now.Subtract(SleepInterventionSystem.Helpers.Settings.Instance.User.Birth).Ticks).Year - 1;
            // The age on the previous line turns the elapsed ticks since birth into a DateTime
            // counted from year 1, so Year - 1 gives full years: someone 30 years and 2 months old
            // yields year 31, so age 30. For gender, Unknown maps to Male and any other value is
            // converted by its integer value, so the two Gender enums must keep matching numbers.
            WaveAnalyser = new WaveAnalyser(new WaveAnalyseOption(), waveCalculator, new WaveRange(), age,
                SleepInterventionSystem.Helpers.Settings.Instance.User.Gender == SleepInterventionSystem.Enums.Gender.Unknown
                    ? BRARENEX.Standard.HrvModulePlugin.Models.Gender.Male
                    : (BRARENEX.Standard.HrvModulePlugin.Models.Gender)Enum.ToObject(typeof(BRARENEX.Standard.HrvModulePlugin.Models.Gender), (int)SleepInterventionSystem.Helpers.Settings.Instance.User.Gender));

            // Each completed analysis feeds StateAssessment; see WaveAnalyser_OnAnalyzeCompleted.
            WaveAnalyser.OnAnalyzeCompleted += WaveAnalyser_OnAnalyzeCompleted;

            // 状态评估
            var userInfo = new StateParameter.UserInfo
            {
                Age = age,
                Mode = mode
            };
            // The language is passed as the enum member's name.
            StateAssessment = new StateAssessment(userInfo, dictionary, Language.ToString());
            StateAssessment.State_Event += StateAssessment_State_Event;
        }

        /// <summary>
        /// Lists with temp in the name collect the window in progress. _bmNewCollection and
        /// _hrCollection hold the last sealed windows that are passed to StateAssessment.
        /// </summary>
        private List<double> _bmNewCollection;
        private List<double> _tempBMNewCollection;
        private List<double> _tempSecBMNewCollection;
        private List<double> _hrCollection;
        private List<double> _tempHRCollection;

        /// <summary>
        /// 开始采集计算数据
        /// </summary>
        public override void Start()
        {
            // Position ticks are subscribed last, after every component is running. Each Start
            // adds one more subscription, and each Stop removes one.
            base.Start();
            MindReadingViewModel.Start();
            StateAssessment.Start();
            WaveAnalyser.Start();

            ProcessController.PositionChanged += ProcessController_PositionChanged;
        }

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="data"></param>
        protected override bool AddDataInner(IDecodeData data)
        {
            // Only band DecodeData is consumed. Any other decoded type is rejected with false.
            if (data is DecodeData bandData)
            {
                // Only the latest sample of the current tick is kept; the position handler takes
                // its heart rate.
                this._currentDecodeData = bandData;

                // Every sample adds its body-movement level. The tick handler later trims or pads
                // these to five.
                _tempSecBMNewCollection.Add(bandData.BodyMovementLevel);

                InnerModel.BloodOxygen = bandData.BloodOxygen;

                // Only heart rate and beat interval reach the mind-reading pipeline; blood oxygen
                // stays on the model.
                var decodeData = new SleepBandDecodeData
                {
                    HeartRate = bandData.HeartRate,
                    HeartBeatInterphase = bandData.HeartBeatInterphase,
                };
                MindReadingViewModel.AddData(decodeData);
                return true;
            }

            return false;
        }

        /// <summary>
        /// 处理事件
        /// </summary>
        private void ProcessController_PositionChanged(object sender, ProcessPositionChangedEventArgs e)
        {
            // 增加当前支持的HeartRate
            if (_currentDecodeData != null)
            {
                // Each tick adds exactly one heart-rate value: the last sample's rate, or -1 when
                // no sample arrived. Nulling the sample stops the same value from being counted
                // again on the next tick.
                _tempHRCollection.Add(_currentDecodeData.HeartRate);
                _currentDecodeData = null;
            }
            else
            {
                _tempHRCollection.Add(-1);
            }

            // The list is swapped rather than cleared, so samples arriving during processing go to
            // a fresh list.
            var bodyMovementCollection = _tempSecBMNewCollection;
            _tempSecBMNewCollection = new List<double>();
            // The tick's body-movement values are forced to exactly five: extra values are cut,
            // and missing ones repeat the last value, or -1 if there were none. For example, [2,
            // 4, 7] becomes [2, 4, 7, 7, 7].
            if (bodyMovementCollection.Count > 5)
            {
                bodyMovementCollection.RemoveRange(5, bodyMovementCollection.Count - 5);
            }
            else
            {
                var v = (bodyMovementCollection.Count == 0) ? -1 : bodyMovementCollection.Last();
                for (int i = bodyMovementCollection.Count; i < 5; i++)
                {
                    bodyMovementCollection.Add(v);
                }
            }

            _tempBMNewCollection.AddRange(bodyMovementCollection);

            // 计算
            if (e.Position.Seconds % 10 != 0)
                return;

            // At a ten-second mark the heart-rate buffer is sealed and a fresh one started.
            // Because this tick always added one value above, the list is never empty here.
            _hrCollection = _tempHRCollection;
            _tempHRCollection = new List<double>();
            // The window becomes exactly 10 values, by cutting the extra or repeating the last
            // one, so [80, 82, 81] becomes [80, 82, 81, 81, 81, 81, 81, 81, 81, 81].
            if (_hrCollection.Count > 10)
            {
                _hrCollection.RemoveRange(10, _hrCollection.Count - 10);
            }
            else if (_hrCollection.Count < 10)
            {
                var v = _hrCollection.Last();
                for (int i = _hrCollection.Count; i < 10; i++)
                {
                    _hrCollection.Add(v);
                }
            }

            // Each tick added exactly five values, so this window holds at least five and is then
            // cut or padded to exactly 50 by the same rule.
            _bmNewCollection = _tempBMNewCollection;
            _tempBMNewCollection = new List<double>();
            if (_bmNewCollection.Count > 50)
            {
                _bmNewCollection.RemoveRange(50, _bmNewCollection.Count - 50);
            }
            else if (_bmNewCollection.Count < 50)
            {
                var v = _bmNewCollection.Last();
                for (int i = _bmNewCollection.Count; i < 50; i++)
                {
                    _bmNewCollection.Add(v);
                }
            }

            // When no heart rate in the window is above zero, an Hrv entry is still pushed from
            // the current model values, so WaveAnalyser receives input even without HRV updates.
            if (!_hrCollection.Any(h => h > 0))
            {
                WaveAnalyser.AddHrv(new Hrv
                {
                    Lfnorm = InnerModel.LFNorm,
                    Sdnn = _hrvModel.SDNN,
                    Lf = _hrvModel.LF,
                    MeanHr = _hrvModel.MeanRate,
                    Tp = _hrvModel.TP,
                    Hf = _hrvModel.HF,
                    Rmssd = _hrvModel.RMSSD,
                    Pnn50 = _hrvModel.PNN50,
                    Hfnorm = _hrvModel.HFnorm,
                    DateTime = DateTime.Now
                });
            }
        }

        /// <summary>
        /// 当HRV更新数据时进行的操作
        /// </summary>
        private void HRVViewModel_HRVDataUpdated(object sender, DataUpdatedEventArgs e)
        {
            // A NaN LFNorm is stored and forwarded as 0.
            InnerModel.LFNorm = float.IsNaN(_hrvModel.LFNorm) ? 0 : _hrvModel.LFNorm;

            WaveAnalyser.AddHrv(new Hrv
            {
                Lfnorm = InnerModel.LFNorm,
                Sdnn = _hrvModel.SDNN,
                Lf = _hrvModel.LF,
                MeanHr = _hrvModel.MeanRate,
                Tp = _hrvModel.TP,
                Hf = _hrvModel.HF,
                Rmssd = _hrvModel.RMSSD,
                Pnn50 = _hrvModel.PNN50,
                Hfnorm = _hrvModel.HFnorm,
                DateTime = DateTime.Now
            });
        }

        /// <summary>
        /// 当分析完成后，给状态评估提供数据
        /// </summary>
        private void WaveAnalyser_OnAnalyzeCompleted(object sender, WaveResult e)
        {
            // The sealed windows are passed by reference. The tick handler replaces these fields
            // with new lists rather than editing a list already handed over, so a window given
            // here is not changed later by this class.
            var input = new StateParameter.InputParameter
            {
                LFn = InnerModel.LFNorm,
                ShiYingLevel = (int)_mindReadingModel.ShiYingLevel,
                JijiLevel = (int)_mindReadingModel.JijiLevel,
                ZuKangLevel = (int)_mindReadingModel.ZuKangLevel,
                JinZhangLevel = (int)_mindReadingModel.JinZhangLevel,
                VisualFatigue = e.VisualFatigue,
                MentalFatigue = e.MentalFatigue,
                Anxiety = e.Anxiety,
                Depression = e.Depression,
                EmotionalStress = e.EmotionalStress,
                CognitiveStress = e.CognitiveStress,
                Neuroticism = e.Neuroticism,
                TypeD = e.TypeD,
                AnxietyTrait = e.AnxietyTrait,
                Boredom = e.Boredom,
                Flow = e.Flow,
                BM_New = _bmNewCollection,
                HR = _hrCollection
            };
            StateAssessment.AddData(input);
        }

        /// <summary>
        /// 当状态分析完成后，计算状态
        /// </summary>
        private void StateAssessment_State_Event(StateParameter.Output_State _return)
        {
            // Only the energy level is copied from the assessment output. Other helpers subscribe
            // to State_Event for the rest.
            InnerModel.Energy_Energy_State_Level = _return.Energy_Energy_State_Level;
        }

        public override void Stop()
        {
            // The analyser and assessment are disposed here, not just stopped. Only Stop removes
            // the position subscription.
            base.Stop();

            MindReadingViewModel?.Stop();
            StateAssessment?.Dispose();
            WaveAnalyser?.Dispose();

            ProcessController.PositionChanged -= ProcessController_PositionChanged;
        }

        public override void Clear()
        {
            // Only the base state and the mind-reading view model are cleared. The heart-rate and
            // body-movement buffers keep their contents.
            base.Clear();

            MindReadingViewModel?.Clear();
        }
    }
}
