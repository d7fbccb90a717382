/*
 * Holds a set of labelled mental and physical state readings, each as a text value paired with an
 * integer level, and raises property-change notifications through SetProperty for most of them so
 * bound views can refresh. The rate-of-change level also classifies each incoming value into a
 * ChangeType and publishes it through ChangeTypeUpdated. Clear resets every text to empty and
 * every level to -1. Start and Stop only toggle IsStarted, which no other member here reads.
 */
using SelreLix.Core.Mvvm;
using SelreLix.MindBody.Core;
using MindReadingBand.Enums;
using System;

namespace ZennoRia.Models
{
    public class EnergyModel : NotifyPropertyChanged, IMindBodyModel
    {
        /// <summary>
        /// The protected setter lets derived types change the flag as well as Start and Stop.
        /// </summary>
        public bool IsStarted { get; protected set; }
        /// <summary>
        /// Backing fields for the notifying text properties below; each is null until it is
        /// assigned or until Clear sets it to empty.
        /// </summary>
        string energy_Energy_State, visual_Fatigue_Feel_State, mental_Fatigue_Feel_State,
            _jiji_State,
            cognitiveStress_State, _zuKang_State, emotionalStress_State,
            anxiety_State, depression_State,
            rate_Of_Change_2, fatigue_State_2, focused_Learning_State, emotional_Changes_State;

        /// <summary>
        /// Backing fields for the matching _Level properties; they start at 0, not the -1 that
        /// Clear writes, so a fresh model and a cleared one hold different levels.
        /// </summary>
        int energy_Energy_State_Level, visual_Fatigue_Feel_State_Level, mental_Fatigue_Feel_State_Level,
            jiji_State_Level, cognitiveStress_State_Level, zuKang_State_Level, emotionalStress_State_Level,
            anxiety_State_Level, depression_State_Level, rate_Of_Change_2_Level,
            fatigue_State_2_Level, focused_Learning_State_Level, emotional_Changes_State_Level;
        int bM_State_Level;

        public string Energy_Energy_State { get => energy_Energy_State; set => SetProperty(ref energy_Energy_State, value); }
        public int Energy_Energy_State_Level { get => energy_Energy_State_Level; set => SetProperty(ref energy_Energy_State_Level, value); }
        public string Visual_Fatigue_Feel_State { get => visual_Fatigue_Feel_State; set => SetProperty(ref visual_Fatigue_Feel_State, value); }
        public int Visual_Fatigue_Feel_State_Level { get => visual_Fatigue_Feel_State_Level; set => SetProperty(ref visual_Fatigue_Feel_State_Level, value); }
        public string Mental_Fatigue_Feel_State { get => mental_Fatigue_Feel_State; set => SetProperty(ref mental_Fatigue_Feel_State, value); }
        public int Mental_Fatigue_Feel_State_Level { get => mental_Fatigue_Feel_State_Level; set => SetProperty(ref mental_Fatigue_Feel_State_Level, value); }
        public string Jiji_State { get => _jiji_State; set => SetProperty(ref _jiji_State, value); }
        public int Jiji_State_Level { get => jiji_State_Level; set => SetProperty(ref jiji_State_Level, value); }
        public string CognitiveStress_State { get => cognitiveStress_State; set => SetProperty(ref cognitiveStress_State, value); }
        public int CognitiveStress_State_Level { get => cognitiveStress_State_Level; set => SetProperty(ref cognitiveStress_State_Level, value); }
        public string ZuKang_State { get => _zuKang_State; set => SetProperty(ref _zuKang_State, value); }
        public int ZuKang_State_Level { get => zuKang_State_Level; set => SetProperty(ref zuKang_State_Level, value); }
        public string EmotionalStress_State { get => emotionalStress_State; set => SetProperty(ref emotionalStress_State, value); }
        public int EmotionalStress_State_Level { get => emotionalStress_State_Level; set => SetProperty(ref emotionalStress_State_Level, value); }
        public string Anxiety_State { get => anxiety_State; set => SetProperty(ref anxiety_State, value); }
        public int Anxiety_State_Level { get => anxiety_State_Level; set => SetProperty(ref anxiety_State_Level, value); }
        public string Depression_State { get => depression_State; set => SetProperty(ref depression_State, value); }
        public int Depression_State_Level { get => depression_State_Level; set => SetProperty(ref depression_State_Level, value); }
        public string Rate_Of_Change_2 { get => rate_Of_Change_2; set => SetProperty(ref rate_Of_Change_2, value); }
        public int Rate_Of_Change_2_Level
        {
            get => rate_Of_Change_2_Level;
            // Maps the level to a ChangeType before storing it: 0 gives Keep, 1 or 2 gives Down, 3
            // or 4 gives Up, and anything else, such as 5 or the -1 written by Clear, gives None.
            set
            {
                var type = ChangeType.None;
                if (value == 0)
                {
                    type = ChangeType.Keep;
                }
                else if (value >= 1 && value <= 2)
                {
                    type = ChangeType.Down;
                }
                else if (value >= 3 && value <= 4)
                {
                    type = ChangeType.Up;
                }
                else
                {
                    type = ChangeType.None;
                }
                // The event fires on every set, whether or not the level changed, and before the
                // field is written, so a handler that reads Rate_Of_Change_2_Level still sees the
                // previous value.
                ChangeTypeUpdated?.Invoke(this, type);
                SetProperty(ref rate_Of_Change_2_Level, value);
            }
        }
        public event EventHandler<ChangeType> ChangeTypeUpdated;
        public string Fatigue_State_2 { get => fatigue_State_2; set => SetProperty(ref fatigue_State_2, value); }
        public int Fatigue_State_2_Level { get => fatigue_State_2_Level; set => SetProperty(ref fatigue_State_2_Level, value); }
        public string Focused_Learning_State { get => focused_Learning_State; set => SetProperty(ref focused_Learning_State, value); }
        public int Focused_Learning_State_Level { get => focused_Learning_State_Level; set => SetProperty(ref focused_Learning_State_Level, value); }
        public string Emotional_Changes_State { get => emotional_Changes_State; set => SetProperty(ref emotional_Changes_State, value); }
        public int Emotional_Changes_State_Level { get => emotional_Changes_State_Level; set => SetProperty(ref emotional_Changes_State_Level, value); }
        /// <summary>
        /// These three pairs are plain auto-properties, so assigning them, including from Clear,
        /// raises no change notification.
        /// </summary>
        public string QiFuXinTai_State { get; set; }
        public int QiFuXinTai_State_Level { get; set; }
        public string DiMiZhuangTai_State { get; set; }
        public int DiMiZhuangTai_State_Level { get; set; }
        public string FuNengLiangZhuangTai_State { get; set; }
        public int FuNengLiangZhuangTai_State_Level { get; set; }
        public void Clear()
        {
            // The chained assignment gives every text property the same empty string, and each
            // notifying setter in the chain runs in turn.
            DiMiZhuangTai_State = FuNengLiangZhuangTai_State = QiFuXinTai_State = Emotional_Changes_State = Focused_Learning_State
            = Fatigue_State_2 = Rate_Of_Change_2 = Depression_State = Anxiety_State = EmotionalStress_State = ZuKang_State
            = CognitiveStress_State = Jiji_State = Mental_Fatigue_Feel_State = Visual_Fatigue_Feel_State = Energy_Energy_State = string.Empty;
            // Setting Rate_Of_Change_2_Level to -1 in this chain also raises ChangeTypeUpdated
            // with ChangeType.None.
            DiMiZhuangTai_State_Level = FuNengLiangZhuangTai_State_Level = QiFuXinTai_State_Level
            = Emotional_Changes_State_Level = Focused_Learning_State_Level
            = Fatigue_State_2_Level = Rate_Of_Change_2_Level = Depression_State_Level = Anxiety_State_Level = EmotionalStress_State_Level = ZuKang_State_Level
            = CognitiveStress_State_Level = Jiji_State_Level = Mental_Fatigue_Feel_State_Level = Visual_Fatigue_Feel_State_Level = Energy_Energy_State_Level = -1;
        }

        /// <summary>
        /// Start and Stop change only the flag and neither reset nor initialise readings, so values
        /// from an earlier session remain until Clear is called.
        /// </summary>
        public void Start()
        {
            IsStarted = true;
        }

        public void Stop()
        {
            IsStarted = false;
        }
    }
}
