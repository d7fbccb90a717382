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
        internal StateAssessment StateAssessment { get; set; }

        public Enums.EnergyMode Mode { get; set; }
       
        public EnergyViewModel()
        {
        }

        public override void Start()
        {
            if (this.StateAssessment != null)
            {
                this.StateAssessment.Dispose();
                this.StateAssessment = null;
            }

            var birth = new DateTime(DateTime.Now.Subtract(Settings.Instance.User.Birth).Ticks).Year - 1;

            this.StateAssessment = new StateAssessment(new UserInfo
            {
                Age = birth,
                Mode = (int)Mode,
            }, "", "CHS");
            this.StateAssessment.Start();

            base.Start();
        }

        protected override bool AddDataInner(IDecodeData data)
        {
            return true;
        }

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
