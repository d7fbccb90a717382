/*
 * Declares a second set of plain data carriers inside StateParameter备份, using the nested names
 * UserInfo, InputParameter, BM, Output_State and HandData, all with only public get/set properties
 * and no logic or validation. Here InputParameter carries LFn, Spo, a list of BM records, a list
 * of doubles, integer levels and optional sbyte scores. Output_State pairs result strings with
 * integer levels. The State_Handle1 delegate at the end takes StateParameter.Output_State rather
 * than the Output_State declared here, so handlers of that delegate never receive this class's
 * type.
 */
using System.Collections.Generic;

namespace BRARENEX.Bracelet.State
{
    /// <summary>
    /// The nested types here share names with those under StateParameter, so code must qualify
    /// them, for example as StateParameter备份.Output_State, to get these types.
    /// </summary>
    public class StateParameter备份
    {

        /// <summary>
        /// Holds a double Age and an int Mode. Both read 0 on a new instance, and neither is
        /// checked.
        /// </summary>
        public class UserInfo
        {
            public double Age { get; set; }
            public int Mode { get; set; }
        }
        public class InputParameter
        {
            public double LFn { get; set; }
            /// <summary>
            /// Spo is a plain double with no range check, and a new instance reads 0.
            /// </summary>
            public double Spo { get; set; }
            /// <summary>
            /// Inside InputParameter the name BM resolves to the nested StateParameter备份.BM, so
            /// this property is a list of that five-value class even though it shares the type's
            /// name. It is null until assigned.
            /// </summary>
            public List<BM> BM { get; set; }

            /// <summary>
            /// HRV代谢功率
            /// </summary>
            public List<double> BM_New { get; set; }
            /// <summary>
            /// These levels are plain ints that default to 0, so an unset level looks the same as a
            /// level of 0.
            /// </summary>
            public int ShiYingLevel { get; set; }
            public int JijiLevel { get; set; }
            public int ZuKangLevel { get; set; }
            public int JinZhangLevel { get; set; }
            /// <summary>
            /// The private backing field is hidden from the debugger, so only the public property
            /// appears when an instance is inspected.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private sbyte? visualFatigue = default;

            public sbyte? VisualFatigue
            {
                get => visualFatigue;

                set => visualFatigue = value;
            }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private sbyte? mentalFatigue = default;

            public sbyte? MentalFatigue
            {
                get => mentalFatigue;

                set => mentalFatigue = value;
            }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private sbyte? anxiety = default;

            public sbyte? Anxiety
            {
                get => anxiety;

                set => anxiety = value;
            }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private sbyte? depression = default;

            public sbyte? Depression
            {
                get => depression;

                set => depression = value;
            }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private sbyte? emotionalStress = default;

            public sbyte? EmotionalStress
            {
                get => emotionalStress;

                set => emotionalStress = value;
            }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private sbyte? cognitiveStress = default;

            public sbyte? CognitiveStress
            {
                get => cognitiveStress;

                set => cognitiveStress = value;
            }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private sbyte? neuroticism = default;

            public sbyte? Neuroticism
            {
                get => neuroticism;

                set => neuroticism = value;
            }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private sbyte? typeD = default;

            public sbyte? TypeD
            {
                get => typeD;

                set => typeD = value;
            }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private sbyte? lowEmotionalStress = default;

            /// <summary>
            /// LowEmotionalStress, LowDepression and MidDepression are separate nullable values.
            /// Setting one does not touch EmotionalStress, Depression or each other, and nothing
            /// here checks that they agree.
            /// </summary>
            public sbyte? LowEmotionalStress
            {
                get => lowEmotionalStress;

                set => lowEmotionalStress = value;
            }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private sbyte? lowDepression = default;

            public sbyte? LowDepression
            {
                get => lowDepression;

                set => lowDepression = value;
            }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private sbyte? midDepression = default;

            public sbyte? MidDepression
            {
                get => midDepression;

                set => midDepression = value;
            }
        }
        /// <summary>
        /// Five unrelated double values, each 0 until set. A list of these is what the BM property
        /// of InputParameter holds.
        /// </summary>
        public class BM
        {
            public double BM1 { get; set; }
            public double BM2 { get; set; }
            public double BM3 { get; set; }
            public double BM4 { get; set; }
            public double BM5 { get; set; }
        }
        /// <summary>
        /// Results come in string-plus-_Level pairs that the class does not keep in step. An
        /// unfilled state reads as null text with level 0.
        /// </summary>
        public class Output_State
        {
            public string BM_State { get; set; }
            public int BM_State_Level { get; set; }
            public string Energy_Energy_State { get; set; }
            public int Energy_Energy_State_Level { get; set; }
            public string Visual_Fatigue_Feel_State { get; set; }
            public int Visual_Fatigue_Feel_State_Level { get; set; }
            public string Mental_Fatigue_Feel_State { get; set; }
            public int Mental_Fatigue_Feel_State_Level { get; set; }
            public string Jiji_State { get; set; }
            public int Jiji_State_Level { get; set; }
            public string CognitiveStress_State { get; set; }
            public int CognitiveStress_State_Level { get; set; }
            /// <summary>
            /// 组康状态
            /// </summary>
            public string ZuKang_State { get; set; }
            public int ZuKang_State_Level { get; set; }

            public string EmotionalStress_State { get; set; }
            public int EmotionalStress_State_Level { get; set; }
            public string Anxiety_State { get; set; }
            public int Anxiety_State_Level { get; set; }
            public string Depression_State { get; set; }
            public int Depression_State_Level { get; set; }
            /// <summary>
            /// This name lacks the _State suffix but still pairs text with a level.
            /// </summary>
            public string Rate_Of_Change_2 { get; set; }
            public int Rate_Of_Change_2_Level { get; set; }
            public string Fatigue_State_2 { get; set; }
            public int Fatigue_State_2_Level { get; set; }
            public string Focused_Learning_State { get; set; }
            public int Focused_Learning_State_Level { get; set; }
            public string Emotional_Changes_State { get; set; }
            public int Emotional_Changes_State_Level { get; set; }
            public string Special_1_State { get; set; }
            public int Special_1_State_Level { get; set; }
            public string Special_2_State { get; set; }
            public int Special_2_State_Level { get; set; }
            public string Special_3_State { get; set; }
            public int Special_3_State_Level { get; set; }
            public string QiFuXinTai_State { get; set; }
            public int QiFuXinTai_State_Level { get; set; }
            public string DiMiZhuangTai_State { get; set; }
            public int DiMiZhuangTai_State_Level { get; set; }
            public string FuNengLiangZhuangTai_State { get; set; }
            public int FuNengLiangZhuangTai_State_Level { get; set; }

            /// <summary>
            /// 紧张度
            /// </summary>
            public string JinZhang_State { get; set; }
            public int JinZhang_State_Level { get; set; }

            /// <summary>
            /// 分神专注state
            /// </summary>
            public string Distraction_Absorbed_State { get; set; }
            public int Distraction_Absorbed_State_Level { get; set; }

            /// <summary>
            /// 情绪扰动state
            /// </summary>
            public string Emotional_Disturbance_State { get; set; }
            public int Emotional_Disturbance_State_Level { get; set; }
            /// <summary>
            /// 最佳状态state
            /// </summary>
            public string Best_Practices_State { get; set; }
            public int Best_Practices_State_Level { get; set; }

            /// <summary>
            /// 疲劳清醒state
            /// </summary>
            public string Fatigue_Sober_State { get; set; }
            public int Fatigue_Sober_State_Level { get; set; }

            public string VisualFatigue_State { get; set; }
            public int VisualFatigue_State_Level { get; set; }

            public string MentalFatigue_State { get; set; }
            public int MentalFatigue_State_Level { get; set; }

            /// <summary>
            /// Energy_State and Energy_Energy_State are independent properties, so writing one
            /// leaves the other unchanged.
            /// </summary>
            public string Energy_State { get; set; }
            public int Energy_State_Level { get; set; }

            public string ShiYing_State { get; set; }
            /// <summary>
            /// This is the last text-and-level pair. The properties after it hold two ints, a list
            /// of doubles that is null until assigned, and two doubles.
            /// </summary>
            public int ShiYing_State_Level { get; set; }

            //能量

            public int Output_Energy { get; set; }

            //能量百分比

            public List<double> Output_Energy_Percentage { get; set; }

            //代谢功率

            public int Output_BM { get; set; }

            //实映坐标

            public double Output_X { get; set; }

            //实映坐标

            public double Output_Y { get; set; }
        }

        /// <summary>
        /// status and time are doubles with no stated unit or range, and each reads 0 when new.
        /// </summary>
        public class HandData
        {
            public double status { get; set; }
            public double time { get; set; }
        }
    }
    /// <summary>
    /// Its parameter is StateParameter.Output_State, so State_Handle1 and State_Handle accept the
    /// same methods. A StateParameter备份.Output_State cannot be passed to it.
    /// </summary>
    public delegate void State_Handle1(StateParameter.Output_State _return);
}
