/*
 * Turns per-sample monitoring levels into audio clip keys, most of them ending in ModeIndex. The
 * caller sets CurrentTime and then calls Update methods, which append zero or more keys to a list
 * the caller passes in; Start and Stop each return a new one-key list. Many rules fire only at
 * second 0 of CurrentTime, on a change from the level stored by the previous call, or once a
 * per-indicator buffer reaches its window size. Each instance therefore keeps state across calls
 * and should serve one session. Subclasses replace the virtual rules for each mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MindReadingBand.Helpers.Audio
{
    public abstract class AudioCreatorBase
    {
        /// <summary>
        /// KS_1 MTc2 安静休息
        /// KS_2 MTc3 通勤
        /// KS_3 MTc4 疲劳
        /// </summary>
        public int ModeIndex { get; set; }
        /// <summary>
        /// 当前时间
        /// </summary>
        public TimeSpan CurrentTime { get; set; }
        /// <summary>
        /// Returns a fresh list holding only the start key, e.g. ModeIndex 2 gives KS_2.
        /// </summary>
        public virtual List<string> Start()
        {
            /*
             开始：KS_1 MTc2
                   KS_2 MTc3
                   KS_3 MTc4
             */
            return new List<string>()
            {
                $"KS_{ModeIndex}"
            };

        }

        #region 监测指标

        public int Energy_Energy_State_Level { get; set; } = -1;
        /// <summary>
        /// B2->能量能级(0,5,6,7),B33
        /// B4->能量能级(1,2),B33
        /// B9->能量能级(3,4),B33
        /// B3->能量能级(8,9),B33
        /// </summary>
        /// <param name="audioCollection"></param>
        /// <param name="energy_energy_state_level"></param>
        public virtual void UpdateEnergy_Energy_State(List<string> audioCollection, int energy_energy_state_level)
        {
            // Fires only from minute 10 on, at second 0, when the Minutes component (not
            // TotalMinutes) is a multiple of 10: 20:00 and 1:00:00 qualify, while 20:30 and 15:00
            // do not.
            if (this.CurrentTime.TotalMinutes >= 10)
            {
                if (this.CurrentTime.Minutes % 10 == 0)
                {
                    if (this.CurrentTime.Seconds == 0)
                    {
                        // Levels 0, 5, 6 and 7 keep their own number (level 6 in mode 1 gives
                        // AB6_1), the pairs 1–2, 3–4 and 8–9 each share one key, and any other
                        // level adds nothing.
                        switch (energy_energy_state_level)
                        {
                            //B2
                            case 0:
                            case 5:
                            case 6:
                            case 7:
                                audioCollection.Add($"AB{energy_energy_state_level}_{ModeIndex}");
                                break;
                            case 1:
                            case 2:
                                audioCollection.Add($"AB12_{ModeIndex}");
                                break;
                            case 3:
                            case 4:
                                audioCollection.Add($"AB34_{ModeIndex}");
                                break;
                            case 8:
                            case 9:
                                audioCollection.Add($"AB89_{ModeIndex}");
                                break;
                        }
                    }
                }
            }
        }

        public int Rate_Of_Change_2_Level { get; set; } = -1;
        /// <summary>
        /// 健康指数的变化特征
        /// 0不变，1略升，2急升，3略降，4急降
        /// B2 健康指数急升，B33,1
        /// B3 健康指数急降，B11,1
        /// B9 健康指数略降，B11,1
        /// B4 健康指数略升，B33,1
        /// </summary>
        /// <param name="addAudioCollection"></param>
        /// <param name="rate_of_change_2_level"></param>
        public virtual void UpdateRate_Of_Change_2(List<string> addAudioCollection, int rate_of_change_2_level)
        {
            //200秒，健康指数的变化特征是升，即，2或者3等级播放
            if (this.CurrentTime.Seconds == 0 && (rate_of_change_2_level == 2 || rate_of_change_2_level == 3))
            {
                // At second 0, levels 2 and 3 emit on every call with no change check, and their
                // keys end in _1 whatever the mode.
                this.Rate_Of_Change_2_Level = rate_of_change_2_level;

                if (rate_of_change_2_level == 2)
                {
                    addAudioCollection.Add("B33B12_1");
                }
                else
                {
                    addAudioCollection.Add("B11B23_1");
                }
            }
            else//200秒未达到，就得发生转折，才能播放，0->1等级看作健康指数下降，1->0等级看作健康指数上涨，所以是4和1
            {
                // Off second 0, or for any other level, a key is added only when the level differs
                // from the stored one and the new level is 1 or 4; any other change just updates
                // the stored level. Trace: stored 0, level 2 at 5:00 adds B33B12_1 and stores 2;
                // level 2 again at 5:03 adds nothing; level 2 at 6:00 adds it again.
                if (this.Rate_Of_Change_2_Level != rate_of_change_2_level)//3分钟10秒钟，状态转换播放
                {
                    this.Rate_Of_Change_2_Level = rate_of_change_2_level;

                    if (rate_of_change_2_level == 1)
                    {
                        addAudioCollection.Add("B33B11_1");
                    }
                    else if (rate_of_change_2_level == 4)
                    {
                        addAudioCollection.Add("B11B33_1");

                    }
                }

            }
        }

        /// <summary>
        /// Holds the last level seen, for change detection; it starts at -1, so the first
        /// non-negative level counts as a change.
        /// </summary>
        public int Visual_Fatigue_Feel_Level { get; set; } = -1;
        /// <summary>
        /// Collects levels from minute 3 on and is cleared at each evaluation point below.
        /// </summary>
        public List<int> Visual_Fatigue_Feel_Level_Collection { get; set; } = new List<int>();
        /// <summary>
        /// C1->视觉疲劳感偏重
        /// C2->视觉疲劳感加重
        /// C3->视觉疲劳感发生
        /// </summary>
        public virtual void UpdateVisual_Fatigue_Feel(List<string> addAudioCollection, int visual_fatigue_feel_level)
        {
            var totalMinutes = this.CurrentTime.TotalMinutes;
            if (totalMinutes >= 3)
            {
                this.Visual_Fatigue_Feel_Level_Collection.Add(visual_fatigue_feel_level);

                // (TotalMinutes - 4) % 3 is exactly 0 only at whole minutes 4, 7, 10 and so on.
                // The first window therefore holds samples from 3:00 through 4:00, and each later
                // window spans three minutes. A nonzero millisecond part in CurrentTime makes the
                // check fail.
                if (this.CurrentTime.Seconds == 0 && (totalMinutes - 4) % 3 == 0)//每第4分钟的0秒，每3分钟中的评估结果
                {
                    // The buffer is never empty here because the current level was just added.
                    // C2_2 has a fixed suffix, and the buffer is cleared whether or not it played.
                    if (this.Visual_Fatigue_Feel_Level_Collection.All(v => v == 0))//如果都为0
                    {
                        addAudioCollection.Add("C2_2");
                    }
                    this.Visual_Fatigue_Feel_Level_Collection.Clear();
                }
            }
            // Runs at any time, independent of the window: a change to level 3 adds C2 with the
            // mode suffix, while changes to 1 or 2 only update the stored level.
            if (this.Visual_Fatigue_Feel_Level != visual_fatigue_feel_level)
            {
                this.Visual_Fatigue_Feel_Level = visual_fatigue_feel_level;

                //只播放C3，C1、C2特殊化处理
                if (visual_fatigue_feel_level == 3)
                {
                    addAudioCollection.Add($"C2_{ModeIndex}");
                }
            }
        }

        public int Mental_Fatigue_Feel_Level { get; set; } = -1;
        public List<int> Mental_Fatigue_Feel_Level_Collection { get; set; } = new List<int>();
        /// <summary>
        /// D1->精神疲劳感偏重
        /// D2->精神疲劳感加重
        /// D3->精神疲劳感发生
        /// </summary>
        public virtual void UpdateMental_Fatigue_Feel(List<string> addAudioCollection, int mental_fatigue_feel_level)
        {
            // Follows the same windowing and change rules as UpdateVisual_Fatigue_Feel, with its
            // own buffer, its own stored level and D keys.
            var totalMinutes = this.CurrentTime.TotalMinutes;
            if (totalMinutes >= 3)
            {
                this.Mental_Fatigue_Feel_Level_Collection.Add(mental_fatigue_feel_level);

                if (this.CurrentTime.Seconds == 0 && (totalMinutes - 4) % 3 == 0)//每第4分钟的0秒，每3分钟中的评估结果
                {
                    if (this.Mental_Fatigue_Feel_Level_Collection.All(v => v == 0))//如果都为0
                    {
                        addAudioCollection.Add("D2_2");
                    }
                    this.Mental_Fatigue_Feel_Level_Collection.Clear();
                }
            }
            if (this.Mental_Fatigue_Feel_Level != mental_fatigue_feel_level)
            {
                this.Mental_Fatigue_Feel_Level = mental_fatigue_feel_level;

                //只播放D3，D1、D2特殊化处理
                if (mental_fatigue_feel_level == 3)
                {
                    addAudioCollection.Add($"D2_{ModeIndex}");
                }
            }
        }

        public int Fatigue_State_2_Level { get; set; } = -1;
        /// <summary>
        /// C->D2,1
        /// </summary>
        public virtual void UpdateFatigue_State_2_Level(List<string> addAudioCollection, int fatigue_state_2_level)
        {
            // Has no change tracking, so every second-0 call with level 3 adds CD1_1 again.
            if (this.CurrentTime.Seconds == 0 && fatigue_state_2_level == 3)
            {
                //只有C3播放，C1、C2特殊化处理
                addAudioCollection.Add("CD1_1");
            }
        }

        public int JinZhangLevel { get; set; } = -1;
        /// <summary>
        /// The base class only appends to this list; DriveAudioCreator.UpdateJijiLevel counts its
        /// positive entries and clears it.
        /// </summary>
        public List<int> JinZhangLevelCollection { get; set; } = new List<int>();
        /// <summary>
        /// G3->紧张度四级（紧张状态）
        /// </summary>
        /// <param name="audioCollection"></param>
        /// <param name="jinzhangLevel"></param>
        public virtual void UpdateJinZhangLevel(List<string> audioCollection, int jinzhangLevel)
        {
            this.JinZhangLevelCollection.Add(jinzhangLevel);

            // Two consecutive positive levels add G3 and reset the stored level to -1, so the next
            // positive level only re-arms: levels 1, 2, 2, 2 emit on the second and fourth calls.
            // A zero or negative level disarms.
            if (this.JinZhangLevel > 0 && jinzhangLevel > 0)
            {
                audioCollection.Add($"G3_{ModeIndex}");
                this.JinZhangLevel = -1;
            }
            else
            {
                this.JinZhangLevel = jinzhangLevel;
            }
        }

        public int JijiLevel { get; set; } = -1;
        public List<int> JijiLevelCollection { get; set; } = new List<int>();
        /// <summary>
        /// E1->积极度
        /// </summary>
        /// <param name="audioCollection"></param>
        /// <param name="jijiLevel"></param>
        public virtual void UpdateJijiLevel(List<string> audioCollection, int jijiLevel)
        {
            this.JijiLevelCollection.Add(jijiLevel);
            // The buffer is cleared on reaching 6 entries, so every evaluation sees exactly the
            // last 6 levels; e.g. 3, 0, 3, 1, 0, 0 has two 3s and adds E1.
            if (this.JijiLevelCollection.Count >= 6)//3秒一次，18秒有6个；180秒有60个
            {
                int count = this.JijiLevelCollection.Count(j => j == 3);//集中缺失度很高的
                if (count >= 2)
                {
                    audioCollection.Add($"E1_{ModeIndex}");
                }

                this.JijiLevelCollection.Clear();
            }
        }

        public int ZuKangLevel { get; set; } = -1;
        /// <summary>
        /// F2->阻抗指数
        /// </summary>
        /// <param name="audioCollection"></param>
        /// <param name="zukangLevel"></param>
        public virtual void UpdateZuKangLevel(List<string> audioCollection, int zukangLevel)
        {
            // Only a change into level 3 adds F2, so a run of 3s emits once until the level leaves
            // 3 and returns.
            if (this.ZuKangLevel != zukangLevel)
            {
                this.ZuKangLevel = zukangLevel;
                if (zukangLevel == 3)
                {
                    audioCollection.Add($"F2_{ModeIndex}");
                }
            }
        }

        /// <summary>
        /// Two independent windows are fed by the same samples: 3 entries for H1/H2 and 30 for
        /// H3/H4.
        /// </summary>
        public List<int> BMLevel30Collection { get; set; } = new List<int>();
        public List<int> BMLevel300Collection { get; set; } = new List<int>();

        /// <summary>
        /// H1/H2,H3/H4
        /// </summary>
        /// <param name="audioCollection"></param>
        /// <param name="bmLevel"></param>
        public virtual void UpdateBMLevel(List<string> audioCollection, int bmLevel)
        {
            this.BMLevel30Collection.Add(bmLevel);
            this.BMLevel300Collection.Add(bmLevel);
            //30秒填入数据
            if (this.BMLevel30Collection.Count >= 3)
            {
                // In the 3-sample window H1 wins over H2: 4, 5, 4 adds H1 only, and 5, 5, 4 adds
                // H2.
                var count4 = this.BMLevel30Collection.Count(b => b == 4);//疲劳指数大的；脉搏低的
                if (count4 >= 2)
                {
                    audioCollection.Add($"H1_{ModeIndex}");
                }
                else
                {
                    var count5 = this.BMLevel30Collection.Count(b => b == 5);//疲劳指数小的；脉搏高的
                    if (count5 >= 2)
                    {
                        audioCollection.Add($"H2_{ModeIndex}");
                    }
                }

                this.BMLevel30Collection.Clear();
            }
            //300秒填入数据
            if (this.BMLevel300Collection.Count >= 30)
            {
                // The largest group's first element is its value, i.e. the mode of the 30 samples.
                // OrderByDescending is stable, so on a tie the value seen first wins: 15 fours
                // then 15 fives give 4 and add H3.
                var levelGroups =
                    this.BMLevel300Collection.GroupBy(b => b).OrderByDescending(g => g.Count());//分组->最大数量的组->易疲劳

                int groupCount = levelGroups.Count();
                if (groupCount > 0)
                {
                    var modeLevel = levelGroups.First().FirstOrDefault();//计算mode值
                    if (modeLevel == 4)
                    {
                        audioCollection.Add($"H3_{ModeIndex}");
                    }
                    else if (modeLevel == 5)
                    {
                        audioCollection.Add($"H4_{ModeIndex}");
                    }
                }

                this.BMLevel300Collection.Clear();
            }
        }

        public int EmotionStressLevel { get; set; } = -1;
        public List<int> EmotionStressLevelCollection { get; set; } = new List<int>();
        /// <summary>
        /// I1-2,情绪程度（包括C，D）
        /// </summary>
        /// <param name="audioCollection"></param>
        /// <param name="emotionStressLevel"></param>
        public void UpdateEmotionStressLevel(List<string> audioCollection, int emotionStressLevel)
        {
            this.EmotionStressLevelCollection.Add(emotionStressLevel);

            // Uses the same 6-sample window as UpdateJijiLevel but counts levels 1 and 2; the I1-2
            // key carries no mode suffix. This method and those below are not virtual, so mode
            // subclasses cannot change them.
            if (this.EmotionStressLevelCollection.Count >= 6)//3秒一次，18秒有6个；180秒有60个
            {
                int count = this.EmotionStressLevelCollection.Count(e => e == 1 || e == 2);//集中缺失度很高的
                if (count >= 2)
                {
                    audioCollection.Add($"I1-2");
                }

                this.EmotionStressLevelCollection.Clear();
            }
        }

        /// <summary>
        /// K1
        /// </summary>
        /// <param name="audioCollection"></param>
        /// <param name="anxiety"></param>
        public void UpdateAnxiety(List<string> audioCollection, int anxiety)
        {
            // Only level 2 at second 0 adds K1_1; levels 1 and 3 add nothing.
            if (this.CurrentTime.Seconds == 0 && anxiety == 2)
            {
                //不需要3级，例：3K1_1
                audioCollection.Add($"K1_1");
            }
        }
        /// <summary>
        /// M1
        /// </summary>
        /// <param name="audioCollection"></param>
        /// <param name="depression"></param>
        public void UpdateDepression(List<string> audioCollection, int depression)
        {
            // At second 0, level 1 maps to M1_2 and level 2 to M1_1; other levels add nothing.
            if (this.CurrentTime.Seconds == 0)
            {
                //1级不播放，例：3M1_2
                if (depression == 1)
                {
                    audioCollection.Add($"M1_2");
                }
                else if (depression == 2)
                {
                    audioCollection.Add($"M1_1");
                }
            }
        }

        /// <summary>
        /// Q1/Q2
        /// </summary>
        /// <param name="audioCollection"></param>
        /// <param name="focusedLearing"></param>
        public void UpdateFocusedLearning(List<string> audioCollection, int focusedLearing)
        {
            // Like the method below, emits only at second 0 and without change tracking, so a
            // steady level repeats its key on every second-0 call.
            if (this.CurrentTime.Seconds == 0)
            {
                switch (focusedLearing)
                {
                    case 1:
                        audioCollection.Add($"QX2");
                        break;
                    case 2:
                        audioCollection.Add($"QX1");
                        break;
                }
            }
        }
        /// <summary>
        /// Q3/Q4/Q5
        /// </summary>
        /// <param name="audioCollection"></param>
        /// <param name="emotionalChanges"></param>
        public void UpdateEmotionalChanges(List<string> audioCollection, int emotionalChanges)
        {
            if (this.CurrentTime.Seconds == 0)
            {
                switch (emotionalChanges)
                {
                    case 1:
                        audioCollection.Add($"QX5");
                        break;
                    case 2:
                        audioCollection.Add($"QX4");
                        break;
                    case 3:
                        audioCollection.Add($"QX3");
                        break;
                }
            }
        }
        /// <summary>
        /// 结束
        /// JS_1 MTc1
        /// JS_2 MTc2
        /// JS_3 MTc3
        /// </summary>
        /// <returns></returns>
        public List<string> Stop()
        {
            // Non-virtual; returns a fresh list with only the end key, e.g. JS_3 for mode 3.
            return new List<string>()
            {
                $"JS_{ModeIndex}"
            };
        }
        #endregion
    }
}
