/*
 * Feeds heart-rate-variability samples into a wave analyser and copies each analysis result into a
 * fatigue model, keeping running counts of positive findings. Start must run before AddHRV does
 * anything: it replaces any previous analyser with one built from a fixed set of requested
 * analyses plus the user's age and gender from Settings, then subscribes to its completion event.
 * AddHRV turns each sample into an Hrv record and passes it to the current analyser. Every
 * completed analysis raises WaveAnalyser_OnAnalyzeCompleted, which writes the result onto
 * InnerModel and bumps counters. AddDataInner accepts decoded data without using it.
 */
using ZennoRia.Models;
using BRARENEX.Standard.WaveCalculatorPlugin;
using SelreLix.Core.Codec;
using BRARENEX.Standard.HrvModulePlugin;
using System;
using SelreLix.MindBody.Core;
using SleepInterventionSystem.Helpers;
using SelreLix.MindBody.HRV.Model;
using BRARENEX.Standard.HrvModulePlugin.ViewModels;
using BRARENEX.Standard.HrvModulePlugin.Models;
using Prism.Events;

namespace ZennoRia.ViewModels
{
    public class FatigueViewModel : DefaultMindBodyViewModelBase<FatigueModel>
    {
        /// <summary>
        /// Injected through the constructor and handed to each WaveAnalyser that Start creates.
        /// </summary>
        private IWaveCalculator waveCalculator;
        /// <summary>
        /// Null until Start runs, and replaced on every later Start call.
        /// </summary>
        private WaveAnalyser waveAnalyser;

        public FatigueViewModel(IWaveCalculator waveCalculator)
        {
            this.waveCalculator = waveCalculator;
        }

        public override void Start()
        {
            base.Start();

            // The handler is removed before Dispose so the old analyser's events no longer reach
            // this view model. Without this, repeated Start calls would attach the handler more
            // than once, and counters would rise twice per result.
            if (waveAnalyser != null)
            {
                waveAnalyser.OnAnalyzeCompleted -= WaveAnalyser_OnAnalyzeCompleted;
                waveAnalyser.Dispose();
                waveAnalyser = null;
            }

            // Only analyses flagged true are requested, such as mental and visual fatigue,
            // anxiety, depression and stress. The age is the elapsed time since birth turned into
            // a DateTime and reduced by one year, because DateTime counts from year 1. For
            // example, someone born 30 years and 2 months ago gives Year 31, so the age is 30.
            // Gender is converted by its integer value.
            waveAnalyser = new WaveAnalyser(new WaveAnalyseOption()
            {
                IsAnalyseNeuroticism = true,
                IsAnalyseTypeD = true,
                IsAnalyseEmotionalStress = true,
                IsAnalyseDepression = true,
                IsAnalyseAdultEpilepsy = false,
                IsAnalyseAngina = false,
                IsAnalyseAnxiety = true,
                IsAnalyseAnxietyTrait = true,
                IsAnalyseBoredom = false,
                IsAnalyseChildrenEpilepsy = false,
                IsAnalyseCognitiveStress = true,
                IsAnalyseCoronaryAtherosclerosis = false,
                IsAnalyseCoronaryDisease = false,
                IsAnalyseDiabetesType1 = false,
                IsAnalyseDiabetesType2 = false,
                IsAnalyseDrunk = false,
                IsAnalyseDrunk2 = false,
                IsAnalyseErectileDysfunction = false,
                IsAnalyseEssentialHypertension = false,
                IsAnalyseFever = false,
                IsAnalyseFlow = false,
                IsAnalyseHeartFailure = false,
                IsAnalyseHeroinAddiction = false,
                IsAnalyseMentalFatigue = true,
                IsAnalyseNocturnalHypoglycemia = false,
                IsAnalyseOnlineGameAddiction = false,
                IsAnalyseRumination = false,
                IsAnalyseStroke = false,
                IsAnalyseSuddenCardiacDeath = false,
                IsAnalyseTypeA = false,
                IsAnalyseVisualFatigue = true,
                IsAnalyseWorry = false,
                IsAnalyseWorryTrait = false,
            }, waveCalculator, new WaveRange(), new DateTime(DateTime.Now.Subtract(Settings.Instance.User.Birth).Ticks).Year - 1, (Gender)Enum.ToObject(typeof(Gender), (int)Settings.Instance.User.Gender));

            // The handler is attached before Start, so it is already in place when analysis
            // begins.
            waveAnalyser.OnAnalyzeCompleted += WaveAnalyser_OnAnalyzeCompleted;
            waveAnalyser.Start();
        }

        /// <summary>
        /// For graded fields, each level gets its own value: 1 marks the active level and -1 marks
        /// the others. The counters record how many results reached each counted level.
        /// </summary>
        private void WaveAnalyser_OnAnalyzeCompleted(object sender, WaveResult e)
        {
            InnerModel.MentalFatigue = e.MentalFatigue;
            InnerModel.VisualFatigue = e.VisualFatigue;
            InnerModel.DiabetesType1 = e.DiabetesType1;
            InnerModel.DiabetesType2 = e.DiabetesType2;
            InnerModel.CoronaryDisease = e.CoronaryDisease;
            InnerModel.Stroke = e.Stroke;
            InnerModel.Angina = e.Angina;
            InnerModel.CoronaryAtherosclerosis = e.CoronaryAtherosclerosis;
            InnerModel.SuddenCardiacDeath = e.SuddenCardiacDeath;
            InnerModel.ChildrenEpilepsy = e.ChildrenEpilepsy;

            // null clears both anxiety fields and -1 sets both to -1. A value of 1 activates the
            // low level and 2 activates the full level. For example, e.Anxiety = 2 gives
            // LowAnxiety = -1, Anxiety = 1 and adds one to AnxietyCount. Any other value leaves
            // both fields as the previous result set them.
            if (e.Anxiety == null)
            {
                InnerModel.Anxiety = InnerModel.LowAnxiety = null;
            }
            else if (e.Anxiety == -1)
            {
                InnerModel.LowAnxiety = InnerModel.Anxiety = -1;
            }
            else if (e.Anxiety == 1)
            {
                InnerModel.LowAnxiety = 1;
                InnerModel.LowAnxietyCount++;

                InnerModel.Anxiety = -1;
            }
            else if (e.Anxiety == 2)
            {
                InnerModel.LowAnxiety = -1;

                InnerModel.Anxiety = 1;
                InnerModel.AnxietyCount++;
            }

            // Depression has three levels. For example, 3 gives Depression = 1, sets MidDepression
            // and LowDepression to -1, and adds one to DepressionCount. Level 2 sets MidDepression
            // and changes no counter.
            if (e.Depression == null)
            {
                InnerModel.Depression = InnerModel.MidDepression = InnerModel.LowDepression = null;
            }
            else if (e.Depression == -1)
            {
                InnerModel.LowDepression = InnerModel.MidDepression = InnerModel.Depression = -1;
            }
            else if (e.Depression == 1)
            {
                InnerModel.LowDepression = 1;
                InnerModel.LowDepressionCount++;

                InnerModel.MidDepression = InnerModel.Depression = -1;
            }
            else if (e.Depression == 2)
            {
                InnerModel.MidDepression = 1;

                InnerModel.LowDepression = InnerModel.Depression = -1;
            }
            else if (e.Depression == 3)
            {
                InnerModel.Depression = 1;
                InnerModel.DepressionCount++;

                InnerModel.MidDepression = InnerModel.LowDepression = -1;
            }

            // Follows the same two-level mapping as anxiety: 1 is the low level and 2 is the full
            // level, and each adds to its own counter.
            if (e.EmotionalStress == null)
            {
                InnerModel.EmotionalStress = InnerModel.LowEmotionalStress = null;
            }
            else if (e.EmotionalStress == -1)
            {
                InnerModel.LowEmotionalStress = InnerModel.EmotionalStress = -1;
            }
            else if (e.EmotionalStress == 1)
            {
                InnerModel.LowEmotionalStress = 1;
                InnerModel.LowEmotionalStressCount++;

                InnerModel.EmotionalStress = -1;
            }
            else if (e.EmotionalStress == 2)
            {
                InnerModel.LowEmotionalStress = -1;
                InnerModel.EmotionalStress = 1;
                InnerModel.EmotionalStressCount++;
            }

            // Same two-level mapping for cognitive stress, with counters for 1 and 2.
            if (e.CognitiveStress == null)
            {
                InnerModel.CognitiveStress = InnerModel.LowCognitiveStress = null;
            }
            else if (e.CognitiveStress == -1)
            {
                InnerModel.LowCognitiveStress = InnerModel.CognitiveStress = -1;
            }
            else if (e.CognitiveStress == 1)
            {
                InnerModel.LowCognitiveStress = 1;
                InnerModel.LowCognitiveStressCount++;

                InnerModel.CognitiveStress = -1;
            }
            else if (e.CognitiveStress == 2)
            {
                InnerModel.LowCognitiveStress = -1;
                InnerModel.CognitiveStress = 1;
                InnerModel.CognitiveStressCount++;
            }

            // The values were already copied at the top of the handler. Here only a result of
            // exactly 1 is counted, so null, -1 and other values leave the counter unchanged.
            if (e.DiabetesType1 != null && e.DiabetesType1 != null && e.DiabetesType1 == 1)
            {
                InnerModel.DiabetesType1Count++;
            }

            if (e.DiabetesType2 != null && e.DiabetesType2 != null && e.DiabetesType2 == 1)
            {
                InnerModel.DiabetesType2Count++;
            }

            if (e.CoronaryDisease != null && e.CoronaryDisease != null && e.CoronaryDisease == 1)
            {
                InnerModel.CoronaryDiseaseCount++;
            }

            if (e.Stroke != null && e.Stroke != null && e.Stroke == 1)
            {
                InnerModel.StrokeCount++;
            }

            if (e.Angina != null && e.Angina != null && e.Angina == 1)
            {
                InnerModel.AnginaCount++;
            }

            if (e.CoronaryAtherosclerosis != null && e.CoronaryAtherosclerosis != null && e.CoronaryAtherosclerosis == 1)
            {
                InnerModel.CoronaryAtherosclerosisCount++;
            }

            if (e.SuddenCardiacDeath != null && e.SuddenCardiacDeath != null && e.SuddenCardiacDeath == 1)
            {
                InnerModel.SuddenCardiacDeathCount++;
            }

            if (e.ChildrenEpilepsy != null && e.ChildrenEpilepsy != null && e.ChildrenEpilepsy == 1)
            {
                InnerModel.ChildrenEpilepsyCount++;
            }


            // These four fields are assigned and counted in one place, using the same exactly-1
            // rule as the counters above.
            InnerModel.HeroinAddiction = e.HeroinAddiction;

            if (e.HeroinAddiction != null && e.HeroinAddiction != null && e.HeroinAddiction == 1)
            {
                InnerModel.HeroinAddictionCount++;
            }

            InnerModel.EssentialHypertension = e.EssentialHypertension;

            if (e.EssentialHypertension != null && e.EssentialHypertension != null && e.EssentialHypertension == 1)
            {
                InnerModel.EssentialHypertensionCount++;
            }

            InnerModel.HeartFailure = e.HeartFailure;

            if (e.HeartFailure != null && e.HeartFailure != null && e.HeartFailure == 1)
            {
                InnerModel.HeartFailureCount++;
            }

            InnerModel.ErectileDysfunction = e.ErectileDysfunction;

            if (e.ErectileDysfunction != null && e.ErectileDysfunction != null && e.ErectileDysfunction == 1)
            {
                InnerModel.ErectileDysfunctionCount++;
            }

            // These trait and state values are copied as they are, with no counters.
            InnerModel.Neuroticism = e.Neuroticism;
            InnerModel.TypeD = e.TypeD;
            InnerModel.AnxietyTrait = e.AnxietyTrait;
            InnerModel.Boredom = e.Boredom;
            InnerModel.Flow = e.Flow;
        }

        /// <summary>
        /// Assigns currentValue and adds one to count only when it equals 1. For example,
        /// currentValue 1 with count 4 leaves value 1 and count 5, while null stores null and keeps
        /// count at 4.
        /// </summary>
        protected void UpdateValue(ref sbyte? value, ref int count, sbyte? currentValue)
        {
            value = currentValue;
            if (currentValue != null && currentValue != null && currentValue == 1)
            {
                count++;
            }
        }

        /// <summary>
        /// Reports every decoded packet as accepted without storing it; samples reach the analyser
        /// through AddHRV.
        /// </summary>
        protected override bool AddDataInner(IDecodeData data)
        {
            return true;
        }

        /// <summary>
        /// Called once per HRV sample. It does nothing until Start has created an analyser.
        /// </summary>
        public void AddHRV(HRVModel hrvModel, bool connectedSleepBand)
        {
            // Any exception raised while building or adding the sample is swallowed, so the caller
            // gets no sign of failure.
            try
            {
                // The field is read once, so the null check and the AddHrv call use the same
                // analyser even if Start replaces it meanwhile.
                var analyzer = waveAnalyser;

                if (analyzer == null) return;

                Hrv hrv;
                // Without a connected band, every metric is set to -1 and hrvModel is not read, so
                // it may be null on this path. The analyser still receives a timestamped sample on
                // each call.
                if (!connectedSleepBand)
                {
                    hrv = new Hrv();
                    hrv.Lfnorm = -1;
                    hrv.Sdnn = -1;
                    hrv.Lf = -1;
                    hrv.MeanHr = -1;
                    hrv.Tp = -1;
                    hrv.Hf = -1;
                    hrv.Rmssd = -1;
                    hrv.Pnn50 = -1;
                    hrv.Hfnorm = -1;
                    hrv.DateTime = DateTime.Now;
                }
                else
                {
                    // With a band connected, the measured values are copied field by field, for
                    // example MeanRate into MeanHr.
                    hrv = new Hrv();
                    hrv.Lfnorm = hrvModel.LFNorm;
                    hrv.Sdnn = hrvModel.SDNN;
                    hrv.Lf = hrvModel.LF;
                    hrv.MeanHr = hrvModel.MeanRate;
                    hrv.Tp = hrvModel.TP;
                    hrv.Hf = hrvModel.HF;
                    hrv.Rmssd = hrvModel.RMSSD;
                    hrv.Pnn50 = hrvModel.PNN50;
                    hrv.Hfnorm = hrvModel.HFnorm;
                    hrv.DateTime = DateTime.Now;
                }
                // The sample is stamped with the current time, not a time taken from the
                // measurement.
                analyzer.AddHrv(hrv);
            }
            catch (Exception)
            {
            }
        }
    }
}
