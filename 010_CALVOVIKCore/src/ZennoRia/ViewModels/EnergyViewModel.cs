/*
 * Wraps a state-assessment engine that turns physiological and psychological inputs into energy
 * and mood state levels. Start builds a fresh engine from the user's age and the chosen Mode, then
 * subscribes to its state event. Update feeds the engine one input record per call. Each state
 * event copies the results into InnerModel. Update does nothing until Start has run, because the
 * engine reference is null before then.
 */
using System;
using System.Collections.Generic;
using ZennoRia.Models;
using BRARENEX.Bracelet.State;
using static BRARENEX.Bracelet.State.StateParameter;
using SelreLix.Core.Codec;
using SelreLix.MindBody.Core;
using SelreLix.MindBody.MindReading.Model;
using SleepInterventionSystem;
using SleepInterventionSystem.Helpers;
using SleepInterventionSystem.Views;

namespace ZennoRia.ViewModels
{
    public class EnergyViewModel : DefaultMindBodyViewModelBase<EnergyModel>
    {
        /// <summary>
        /// Created in Start and replaced on every restart. It is null until the first Start, which
        /// makes Update a no-op.
        /// </summary>
        internal StateAssessment StateAssessment { get; set; }

        /// <summary>
        /// Read only in Start, so a change takes effect at the next Start.
        /// </summary>
        public Enums.EnergyMode Mode { get; set; }
       
        public EnergyViewModel()
        {
        }

        public override void Start()
        {
            // A restart disposes the earlier engine before replacing it, so only the newest
            // instance is kept.
            if (this.StateAssessment != null)
            {
                this.StateAssessment.Dispose();
                this.StateAssessment = null;
            }

            // The elapsed time since birth becomes a DateTime counted from year 1, so Year minus 1
            // gives completed years. Someone born 30 years and 2 months ago yields year 31, and an
            // age of 30.
            var age = new DateTime(DateTime.Now.Subtract(Settings.Instance.User.Birth).Ticks).Year - 1;

            this.StateAssessment = new StateAssessment(new UserInfo
            {
                Age = age,
                Mode = (int)Mode,
            }, "", "CHS");
            // The handler is attached before the engine starts, so no state it raises once running
            // is missed.
            this.StateAssessment.State_Event += StateAssessment_State_Event;
            this.StateAssessment.Start();

            base.Start();
        }

        /// <summary>
        /// Copies each state value and its level from the engine output into InnerModel, pair by
        /// pair. An output field not mapped here never reaches the model.
        /// </summary>
        private void StateAssessment_State_Event(Output_State o)
        {
            InnerModel.Energy_Energy_State = o.Energy_Energy_State; InnerModel.Energy_Energy_State_Level = o.Energy_Energy_State_Level;
            InnerModel.Visual_Fatigue_Feel_State = o.Visual_Fatigue_Feel_State; InnerModel.Visual_Fatigue_Feel_State_Level = o.Visual_Fatigue_Feel_State_Level;
            InnerModel.Mental_Fatigue_Feel_State = o.Mental_Fatigue_Feel_State; InnerModel.Mental_Fatigue_Feel_State_Level = o.Mental_Fatigue_Feel_State_Level;
            InnerModel.Jiji_State = o.Jiji_State; InnerModel.Jiji_State_Level = o.Jiji_State_Level;
            InnerModel.CognitiveStress_State = o.CognitiveStress_State; InnerModel.CognitiveStress_State_Level = o.CognitiveStress_State_Level;
            InnerModel.ZuKang_State = o.ZuKang_State; InnerModel.ZuKang_State_Level = o.ZuKang_State_Level;
            InnerModel.EmotionalStress_State = o.EmotionalStress_State; InnerModel.EmotionalStress_State_Level = o.EmotionalStress_State_Level;
            InnerModel.Anxiety_State = o.Anxiety_State; InnerModel.Anxiety_State_Level = o.Anxiety_State_Level;
            InnerModel.Depression_State = o.Depression_State; InnerModel.Depression_State_Level = o.Depression_State_Level;
            InnerModel.Rate_Of_Change_2 = o.Rate_Of_Change_2; InnerModel.Rate_Of_Change_2_Level = o.Rate_Of_Change_2_Level;
            InnerModel.Fatigue_State_2 = o.Fatigue_State_2; InnerModel.Fatigue_State_2_Level = o.Fatigue_State_2_Level;
            InnerModel.Focused_Learning_State = o.Focused_Learning_State; InnerModel.Focused_Learning_State_Level = o.Focused_Learning_State_Level;
            InnerModel.Emotional_Changes_State = o.Emotional_Changes_State; InnerModel.Emotional_Changes_State_Level = o.Emotional_Changes_State_Level;
            InnerModel.QiFuXinTai_State = o.QiFuXinTai_State; InnerModel.QiFuXinTai_State_Level = o.QiFuXinTai_State_Level;
            InnerModel.DiMiZhuangTai_State = o.DiMiZhuangTai_State; InnerModel.DiMiZhuangTai_State_Level = o.DiMiZhuangTai_State_Level;
            InnerModel.FuNengLiangZhuangTai_State = o.FuNengLiangZhuangTai_State; InnerModel.FuNengLiangZhuangTai_State_Level = o.FuNengLiangZhuangTai_State_Level;
        }

        /// <summary>
        /// Decoded device packets are not used here. Returning true reports each one as accepted,
        /// and the engine gets its input only through Update.
        /// </summary>
        protected override bool AddDataInner(IDecodeData data)
        {
            return true;
        }

        /// <summary>
        /// Builds one engine input from the other view models' current values plus the
        /// body-movement and heart-rate series, casting the level enums to int. Exceptions raised
        /// while building or adding the input are caught and discarded, so one bad sample does not
        /// reach the caller.
        /// </summary>
        public void Update(ZennoRiaModel zennoRiaModel, MindReadingModel mindReadingModel, FatigueModel fatigueModel, List<double> bm_new, List<double> hr)
        {
            try
            {
                this.StateAssessment?.AddData(new InputParameter
                {
                    LFn = zennoRiaModel.LFn,
                    ShiYingLevel = (int)mindReadingModel.ShiYingLevel,
                    JijiLevel = (int)mindReadingModel.JijiLevel,
                    ZuKangLevel = (int)mindReadingModel.ZuKangLevel,
                    JinZhangLevel = (int)mindReadingModel.JinZhangLevel,
                    VisualFatigue = fatigueModel.VisualFatigue,
                    MentalFatigue = fatigueModel.MentalFatigue,
                    Anxiety = fatigueModel.Anxiety,
                    Depression = fatigueModel.Depression,
                    EmotionalStress = fatigueModel.EmotionalStress,
                    CognitiveStress = fatigueModel.CognitiveStress,
                    BM_New = bm_new,
                    Neuroticism = fatigueModel.Neuroticism,
                    TypeD = fatigueModel.TypeD,
                    AnxietyTrait = fatigueModel.AnxietyTrait,
                    Boredom = fatigueModel.Boredom,
                    Flow = fatigueModel.Flow,
                    HR = hr,
                });
            }
            catch (Exception)
            {
            }
        }
    }
}
