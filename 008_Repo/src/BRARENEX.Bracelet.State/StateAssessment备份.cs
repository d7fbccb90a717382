/*
 * Turns a stream of input records into labelled state levels on a background worker. Callers queue
 * InputParameter records with AddData, and the worker started by Start takes one record per pass
 * under the queue lock. Each pass appends derived values to history lists and rewrites one shared
 * Output_State. Most states are judged over windows counted back from the newest record, and many
 * refresh only when a record count is a multiple of the window length, keeping their last value in
 * between. Each level becomes text through a static table whose pipe-separated columns are chosen
 * by the user's Mode. Dispose stops the worker and clears the history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace BRARENEX.Bracelet.State
{
    /// <summary>
    /// The history lists and the shared _return are written only inside a pass that holds the lock
    /// on _lst_InputParameters_Temp. Dispose clears them under the same lock, so a clear cannot
    /// land in the middle of a pass.
    /// </summary>
    public class StateAssessment备份:StateParameter备份
    {
        /// <summary>
        /// The single worker thread. Start aborts a live one before creating the next, and Dispose
        /// waits up to one second for it.
        /// </summary>
        Thread threadState;
        /// <summary>
        /// Loop flag: Start sets it and Dispose clears it. The worker tests it only between passes,
        /// so a pass in progress always runs to its end.
        /// </summary>
        bool IsDo = false;

        #region------------------数据变量------------------
        /// <summary>
        /// One Output_State object changed by every pass and never replaced. A field that a pass
        /// does not write keeps what an earlier pass left there, and later rules such as the focus
        /// and depression tests read those carried values.
        /// </summary>
        Output_State _return = new Output_State();
        /// <summary>
        /// Mode picks the label column in every table lookup (column Mode - 1, so Mode 1 reads the
        /// first). Age is only clamped in Start.
        /// </summary>
        UserInfo _userInfo = new UserInfo();

        /// <summary>
        /// Every record processed since the last Dispose, oldest first and never trimmed. Windows
        /// are read from its end, so index Count - 1 is always the current record.
        /// </summary>
        List<InputParameter> _lst_InputParameters = new List<InputParameter>();
        /// <summary>
        /// Inbound queue written by AddData and drained one record per pass. Its monitor also
        /// orders Dispose against a running pass.
        /// </summary>
        List<InputParameter> _lst_InputParameters_Temp = new List<InputParameter>();

        /// <summary>
        /// Stays false until the end of the first pass whose ShiYing level is above 0. While it is
        /// false, the full state block is skipped and the reset branch runs.
        /// </summary>
        bool Is_First_ShiYing_State = false;
        /// <summary>
        /// Rebuilt every pass with exactly three entries: the percentage of energy class 1, of
        /// class 0 and of class -1, in that order, over the latest three classes (or all of them
        /// while fewer exist).
        /// </summary>
        List<double> _lst_Hand_Energy_Percentage = new List<double>();

        List<BM> _lst_Hand_BM = new List<BM>();

        /// <summary>
        /// Movement samples collected between evaluations: two of every five values from each
        /// record's BM_New. Hand_Movements judges them in blocks of 120, and any surplus waits for
        /// the next block.
        /// </summary>
        List<double> _lst_Hand_BM_New = new List<double>();
        #endregion------------------数据变量------------------


        #region------------------状态变量------------------
        List<int> _lst_Body_Movement_Temp = new List<int>();

        List<int> _lst_Rate_Of_Change_State_Level = new List<int>();
        List<int> _lst_Rate_Of_Change_State_Level_Long = new List<int>();

        /// <summary>
        /// Mental fatigue levels of the latest records, kept to at most _Windows_Fatigue_Start_Num
        /// entries by dropping the oldest after each append.
        /// </summary>
        List<int> _lst_Mental_Fatigue_State_Level = new List<int>();


        List<int> _lst_X_Y = new List<int>();

        List<int> _lst_Sleep_Visual_Fatigue_State = new List<int>();
        List<int> _lst_Sleep_Mental_Fatigue_State = new List<int>();
        
        #endregion------------------状态变量------------------


        #region ------------------状态判定时间窗口变量------------------
        /// <summary>
        /// The full state block needs more than this many processed records, that is at least 19.
        /// </summary>
        int _Windows_Start_Num = 18;
        int _Windows_Fatigue_Start_Num = 18;
        int _Windows_Fatigue_Start_Num_Long = 60;
        int _Windows_Sleep_Period_Num = 6;
        int _Windows_Changing_Trend_Start_Num = 6;
        /// <summary>
        /// Length in records of the windows behind Fatigue_State_2. The grade is refreshed when the
        /// record count is a multiple of it.
        /// </summary>
        int _Windows_Fatigue_State_2_Num = 6;
        /// <summary>
        /// Long window for Energy_Energy_State. On xy counts that are multiples of 60, this window
        /// replaces the short one.
        /// </summary>
        int _Windows_Energy_Energy_State_Num = 60;
        int _Windows_Energy_Energy_State_Num_Short = 6;
        int _Windows_Sleepiness_Num = 18;
        /// <summary>
        /// Anxiety and depression are judged on multiples of this count over the latest eleven
        /// records (twice the window minus one). The depression value also paces every Mode 2 rule.
        /// </summary>
        int _Windows_Anxiety_Num = 6;
        int _Windows_Depression_Num = 6;
        /// <summary>
        /// Focused learning, emotional changes and Special 1 refresh on multiples of six records
        /// and scan the latest six. The Special 1 value also paces the three special-state counts.
        /// </summary>
        int _Windows_Focused_Learning_Num = 6;
        int _Windows_Emotional_Changes_Num = 6;
        int _Windows_Special_1_Num = 6;
        /// <summary>
        /// Special 2 and 3 refresh on multiples of 18 once more than 36 records exist, scanning
        /// windows spread over the latest 35 records.
        /// </summary>
        int _Windows_Special_2_Num = 18;
        int _Windows_Special_3_Num = 18;
        #endregion------------------状态判定时间窗口变量------------------


        #region---------------------状态结果-----------------
        /// <summary>
        /// LFn of each record, with NaN stored as 100 so the averages below stay defined.
        /// </summary>
        List<double> _lst_Hand_LFn_All = new List<double>();
        /// <summary>
        /// Energy class per record, taken from the recent LFn mean: 1 when the mean is at least 63,
        /// 0 from 45 up, otherwise -1.
        /// </summary>
        List<int> _lst_Hand_Energy_All = new List<int>();
        List<int> _lst_Jiji_State_Level_All = new List<int>();
        /// <summary>
        /// ShiYing level of every record, aligned one to one with _lst_InputParameters.
        /// </summary>
        List<int> _lst_ShiYing_State_Level_All = new List<int>();

        /// <summary>
        /// Two-digit xy codes, x digit then y digit. The list is cleared once when
        /// Is_First_ShiYing_State turns true, so counts taken from it run from that point rather
        /// than from the first record.
        /// </summary>
        List<string> _lst_X_Y_All = new List<string>();
        /// <summary>
        /// x and y digits kept separately. Unlike _lst_X_Y_All, they are not cleared at the first
        /// ShiYing state, and their last entries always belong to the current record.
        /// </summary>
        List<int> _lst_X_All = new List<int>();
        List<int> _lst_Y_All = new List<int>();

        /// <summary>
        /// Fatigue levels per record, with null inputs stored as 0. They are not cleared at the
        /// first ShiYing state, and because all these lists grow by one per pass, windows counted
        /// back from the end stay aligned with the xy codes.
        /// </summary>
        List<int> _lst_Visual_Fatigue_State_Level_All = new List<int>();
        List<int> _lst_Mental_Fatigue_State_Level_All = new List<int>();
        /// <summary>
        /// One Fatigue_State_2 grade per refresh, that is per multiple of six records inside the
        /// full block. Special 1 reads its last entry.
        /// </summary>
        List<int> _Lst_Fatigue_State_2_Level_All = new List<int>();
        #endregion------------------状态结果------------------

        /// <summary>
        /// Stores the user info only, and nothing is computed until Start. A null argument is
        /// replaced with defaults there.
        /// </summary>
        public StateAssessment备份(UserInfo vUserInfo)
        {
            _userInfo = vUserInfo;            
        }

        #region ------------------方法------------------
        /// <summary>
        /// Restarts the worker. History lists are not cleared here, so a restart continues the
        /// existing windows; only Dispose clears them.
        /// </summary>
        public void Start()
        {
            IsDo = true;
            // Without user info, the defaults are Age 10 and Mode 1, so every label lookup reads
            // the first column.
            if (_userInfo == null) {
                _userInfo = new UserInfo();
                _userInfo.Age = 10;
                _userInfo.Mode = 1;
            } if (_userInfo.Age < 5) {
                _userInfo.Age = 5;
            } if (threadState != null) { if (threadState.IsAlive) { threadState.Abort(); } }
            threadState = null;
            threadState = new Thread(Bracelet_State_CalculationData);   
            threadState.Start();
        }

        /// <summary>
        /// 将新数据加入到待处理列表中
        /// </summary>
        /// <param name="vData">InputParameter</param>
        public void AddData(InputParameter vData) { try { lock (_lst_InputParameters_Temp) _lst_InputParameters_Temp.Add(vData); } catch (Exception) { } }



        public void Dispose()
        {
            // Clearing the flag ends the worker loop after the current pass. An idle worker exits
            // after its 50 ms sleep.
            IsDo = false;
            Is_First_ShiYing_State = false;
            // Taking the queue lock waits for any pass in progress, so the lists are never cleared
            // in the middle of a calculation.
            lock (_lst_InputParameters_Temp)
            {
                _lst_InputParameters.Clear();
                _lst_InputParameters_Temp.Clear();

                _lst_Hand_LFn_All.Clear();
                _lst_Hand_Energy_All.Clear();
                _lst_Jiji_State_Level_All.Clear();
                _lst_ShiYing_State_Level_All.Clear();
                _lst_X_Y_All.Clear();
                _lst_X_All.Clear();
                _lst_Y_All.Clear();
                _lst_Visual_Fatigue_State_Level_All.Clear();
                _lst_Mental_Fatigue_State_Level_All.Clear();
                _Lst_Fatigue_State_2_Level_All.Clear();

                _lst_Hand_Energy_Percentage.Clear();
                _lst_Hand_BM.Clear();

                _lst_Body_Movement_Temp.Clear();

                _lst_Rate_Of_Change_State_Level.Clear();
                _lst_Rate_Of_Change_State_Level_Long.Clear();
                _lst_Mental_Fatigue_State_Level.Clear();
            
                _lst_X_Y.Clear();
                _lst_Sleep_Visual_Fatigue_State.Clear();
                _lst_Sleep_Mental_Fatigue_State.Clear();
            }

            // Waits at most one second for the worker to leave its loop. Dispose returns either
            // way.
            if (threadState != null) { if (threadState.IsAlive) { threadState.Join(1000); } }
        }
        #endregion------------------方法------------------




        #region ------------------线程运算开始------------------
        /// <summary>
        /// 运算线程
        /// </summary>
        private void Bracelet_State_CalculationData()
        {
            // Exceptions from a pass are already caught inside
            // Bracelet_State_Real_CalculationData, so a failing record does not stop this loop.
            try
            {
                while (IsDo)
                {
                    // Count is read without the lock as a cheap test. The record itself is removed
                    // under the lock.
                    if (_lst_InputParameters_Temp.Count>0) // 有数据存在
                    {
                        // The lock is held for exactly one record. AddData can therefore enqueue
                        // between passes, and a backlog is worked off one record per loop turn.
                        lock (_lst_InputParameters_Temp)
                            Bracelet_State_Real_CalculationData();
                        if (State_Event!=null)
                        {
                            if (_return != null)
                            {
                            }
                        }
                    }
                    else
                    {
                        // With nothing queued, the worker checks again every 50 ms.
                        Thread.Sleep(50);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 处理一条数据并更新状态结果
        /// </summary>
        private void Bracelet_State_Real_CalculationData()
        {
            try
            {
                // Moves the oldest queued record into the history. From here on, index Count - 1
                // of _lst_InputParameters is the record being processed.
                _lst_InputParameters.Add(_lst_InputParameters_Temp[0]);
                _lst_InputParameters_Temp.RemoveAt(0);

                // The record's ShiYing level is the key into ShiYing_Level, and it is logged for
                // the windowed rules below.
                _return.ShiYing_State = ShiYing_Level[_lst_InputParameters[_lst_InputParameters.Count - 1].ShiYingLevel].Split('|')[_userInfo.Mode - 1];
                _return.ShiYing_State_Level = _lst_InputParameters[_lst_InputParameters.Count - 1].ShiYingLevel;
                _lst_ShiYing_State_Level_All.Add(_lst_InputParameters[_lst_InputParameters.Count - 1].ShiYingLevel);

                int unVisualFatigue = 0;
                int unMentalFatigue = 0;
                // Null fatigue values count as 0. The levels written here are overwritten with -1
                // by the reset branch when the full block does not run.
                unVisualFatigue = _lst_InputParameters[_lst_InputParameters.Count - 1].VisualFatigue ?? 0;
                unMentalFatigue = _lst_InputParameters[_lst_InputParameters.Count - 1].MentalFatigue ?? 0;
                _return.VisualFatigue_State = VisualFatigue_Level[unVisualFatigue].Split('|')[_userInfo.Mode - 1];
                _return.MentalFatigue_State = MentalFatigue_Level[unMentalFatigue].Split('|')[_userInfo.Mode - 1];
                _return.VisualFatigue_State_Level = unVisualFatigue;
                _return.MentalFatigue_State_Level = unMentalFatigue;

                // With the cap of 18, this list only ever holds the latest 18 mental fatigue
                // levels.
                _lst_Mental_Fatigue_State_Level.Add(unMentalFatigue);
                if (_lst_Mental_Fatigue_State_Level.Count > _Windows_Fatigue_Start_Num)
                {
                    _lst_Mental_Fatigue_State_Level.RemoveAt(0);
                }

                _lst_Visual_Fatigue_State_Level_All.Add(unVisualFatigue);
                _lst_Mental_Fatigue_State_Level_All.Add(unMentalFatigue);



                #region ------------------大脑状态------------------
                // A NaN LFn is recorded as 100, which pulls the three-value mean toward class 1.
                if (!double.IsNaN(_lst_InputParameters[_lst_InputParameters.Count - 1].LFn))
                {
                    _lst_Hand_LFn_All.Add(_lst_InputParameters[_lst_InputParameters.Count - 1].LFn);
                }
                else
                {
                    _lst_Hand_LFn_All.Add(100);
                }

                // The percentage list is rebuilt from scratch every pass.
                _lst_Hand_Energy_Percentage.Clear();

                // From the third record on, energy is judged from the mean of the last three LFn
                // values, rounded to two places. For example, 70, 50 and 40 give 53.33, which is
                // at least 45 but below 63, so the class is 0.
                if (_lst_Hand_LFn_All.Count >= 3)
                {
                    double db_Mean = Math.Round(_lst_Hand_LFn_All.GetRange(_lst_Hand_LFn_All.Count - 3, 3).Average(), 2);
                    _lst_Hand_Energy_All.Add(db_Mean >= 63 ? 1 : db_Mean >= 45 ? 0 : -1);

                    // Shares over the last three energy classes, in percent to two places. For
                    // example, classes 1, 0 and 0 give 33.33, 66.67 and 0.
                    _lst_Hand_Energy_Percentage.Add(Math.Round((double)(_lst_Hand_Energy_All.GetRange(_lst_Hand_Energy_All.Count - 3, 3).Count(s => s == 1)) / 3 * 100, 2));
                    _lst_Hand_Energy_Percentage.Add(Math.Round((double)(_lst_Hand_Energy_All.GetRange(_lst_Hand_Energy_All.Count - 3, 3).Count(s => s == 0)) / 3 * 100, 2));
                    _lst_Hand_Energy_Percentage.Add(Math.Round((double)(_lst_Hand_Energy_All.GetRange(_lst_Hand_Energy_All.Count - 3, 3).Count(s => s == -1)) / 3 * 100, 2));
                }
                else
                {
                    // With only one or two records, the mean and the shares cover every value so
                    // far. For example, a first record of class 0 gives shares 0, 100 and 0.
                    _lst_Hand_Energy_All.Add(_lst_Hand_LFn_All.Average() >= 63 ? 1 : _lst_Hand_LFn_All.Average() >= 45 ? 0 : -1);

                    _lst_Hand_Energy_Percentage.Add(Math.Round((double)(_lst_Hand_Energy_All.Count(s => s == 1)) / _lst_Hand_Energy_All.Count * 100, 2));
                    _lst_Hand_Energy_Percentage.Add(Math.Round((double)(_lst_Hand_Energy_All.Count(s => s == 0)) / _lst_Hand_Energy_All.Count * 100, 2));
                    _lst_Hand_Energy_Percentage.Add(Math.Round((double)(_lst_Hand_Energy_All.Count(s => s == -1)) / _lst_Hand_Energy_All.Count * 100, 2));
                }

                double db_max_num = 0;
                int unx = 0;

                // Finds the largest share. The strict comparison keeps the earliest index on a
                // tie, so a 50/50 split between classes 1 and 0 picks class 1.
                for (int i = 0; i < _lst_Hand_Energy_Percentage.Count; i++)
                {
                    if (_lst_Hand_Energy_Percentage[i] > db_max_num)
                    {
                        db_max_num = _lst_Hand_Energy_Percentage[i];
                        // x is 3 for a class 1 majority, 2 for class 0 and 1 for class -1. At
                        // least one share is above 0, so x is always set.
                        unx = 3 - i;
                    }
                }

                // y encodes only the current record's class: 1 gives 3, 0 gives 2, -1 gives 1.
                int uny = _lst_Hand_Energy_All[_lst_Hand_Energy_All.Count - 1] == 1 ? 3 : _lst_Hand_Energy_All[_lst_Hand_Energy_All.Count - 1] == 0 ? 2 : 1;


                // For example, majority class 0 (x 2) with a current class of 1 (y 3) gives "23",
                // and Energy_State_Level becomes the integer 23. Both digits range from 1 to 3, so
                // the code is always an HRV_Energy_Level key.
                string str_xy = unx.ToString() + uny.ToString();

                _return.Energy_State = HRV_Energy_Level[str_xy].Split('|')[_userInfo.Mode - 1];
                _return.Energy_State_Level = Convert.ToInt32(str_xy);


                // x, y and the xy code are appended on every pass, including passes that skip the
                // full block.
                _lst_X_All.Add(unx);
                _lst_Y_All.Add(uny);

                _lst_X_Y_All.Add(str_xy);
                #endregion ------------------大脑状态------------------

                #region ------------------身体状态------------------



                // Movement level reported when no evaluation happens this pass.
                int unBM = 1;
                #region--------------身体运动
                // The full block needs more than 18 processed records and a ShiYing state already
                // seen. Otherwise the reset branch at the end blanks most labels.
                if (_lst_InputParameters.Count > _Windows_Start_Num && Is_First_ShiYing_State)  // 满足身体运动最小条件
                {
                    // Once 120 samples are buffered, they are judged on a copy, because
                    // Hand_Movements appends a marker to its list and drains it.
                    if (_lst_Hand_BM_New.Count >= 120)
                    {
                        List<double> _lst_Hand_BM_New_Temp = new List<double>();
                        _lst_Hand_BM_New_Temp.AddRange(_lst_Hand_BM_New);
                        int unBM_New = 0;
                        unBM_New = Hand_Movements(_lst_Hand_BM_New_Temp);
                        _return.BM_State_Level = unBM_New;
                        unBM = unBM_New;
                        _return.BM_State = Hand_BM_Level[unBM_New].Split('|')[_userInfo.Mode - 1];

                        // Drops only the 120 samples just judged. In this branch, the current
                        // record's BM_New is not collected.
                        _lst_Hand_BM_New.RemoveRange(0, 120);


                    }
                    else
                    {
                        List<double> _lst_Hand_BM_New_Temp = new List<double>();
                        // Takes the record's own BM_New list, not a copy, so the loop below
                        // empties it.
                        _lst_Hand_BM_New_Temp = _lst_InputParameters[_lst_InputParameters.Count - 1].BM_New;
                        // Keeps the first two of every five values; from ten values, indexes 0, 1,
                        // 5 and 6 survive. BM_New needs a length that is a positive multiple of
                        // five. Any other length makes GetRange or RemoveRange throw, and the pass
                        // ends in the catch.
                        do
                        {
                            _lst_Hand_BM_New.AddRange(_lst_Hand_BM_New_Temp.GetRange(0, 2));
                            _lst_Hand_BM_New_Temp.RemoveRange(0, 5);
                        } while (_lst_Hand_BM_New_Temp.Count > 0);
                    }
                    #endregion--------------身体运动

                    #region ------------------自我能量状态------------------

                    // Energy_Energy_State refreshes when the xy history count is a multiple of 6
                    // or of 60. Between refreshes the previous level stays in _return and is read
                    // by later rules.
                    if (_lst_X_Y_All.Count % (_Windows_Energy_Energy_State_Num_Short) == 0 || _lst_X_Y_All.Count % (_Windows_Energy_Energy_State_Num) == 0)
                    {
                        int unEnergy_Num = 0;

                        int unRule = 0;
                        int unMental_Fatigue_Num = 0;

                        // When both numbers divide the count, as at 60, the long window wins
                        // because it is assigned last.
                        if (_lst_X_Y_All.Count % (_Windows_Energy_Energy_State_Num_Short) == 0)
                        {
                            unRule = _Windows_Energy_Energy_State_Num_Short;
                        }
                        if (_lst_X_Y_All.Count % (_Windows_Energy_Energy_State_Num) == 0)
                        {
                            unRule = _Windows_Energy_Energy_State_Num;
                        }

                        // Takes the most frequent xy code in the window. GroupBy keeps first-seen
                        // order and OrderByDescending is stable, so on a tie the code that appears
                        // earliest in the window wins.
                        foreach (var item in _lst_X_Y_All.GetRange(_lst_X_Y_All.Count - unRule, unRule).GroupBy(item => item).OrderByDescending(gro => gro.Count()).Take(1).Select(gro => new { num = gro.Key, Count = gro.Count() }))
                        {
                            // Sum of the current ShiYing level and both xy digits, ranging from 2
                            // to 9. For example, ShiYing 2 with a modal code "23" gives 7.
                            unEnergy_Num = _lst_ShiYing_State_Level_All[_lst_ShiYing_State_Level_All.Count - 1] + Convert.ToInt32(item.num.Substring(0, 1)) + Convert.ToInt32(item.num.Substring(1, 1));
                        }
                        // Sums of at most 4 are replaced by a grade based on how many records in
                        // the same window had mental fatigue 1. If no band matches, the sum stays.
                        if (unEnergy_Num <= 4)
                        {
                            unMental_Fatigue_Num = _lst_Mental_Fatigue_State_Level_All.GetRange(_lst_Mental_Fatigue_State_Level_All.Count - unRule, unRule).Count(x => x == 1);

                            // For a window of 6: 3 or 4 fatigued records give 2, five give 1, all
                            // six give 0, and fewer than three keep the sum. Four also lies in the
                            // second band, but the first test wins. For a window of 60: 30 to 40
                            // give 2, 41 to 50 give 1, 60 gives 0, and 51 to 59 keep the sum.
                            if (unRule * 0.50 <= unMental_Fatigue_Num && unMental_Fatigue_Num <= unRule * 0.67)
                            {
                                unEnergy_Num = 2;
                            }
                            else if (unRule * 0.66 < unMental_Fatigue_Num && unMental_Fatigue_Num < unRule * 0.84)
                            {
                                unEnergy_Num = 1;
                            }
                            else if (unMental_Fatigue_Num == unRule)
                            {
                                unEnergy_Num = 0;
                            }

                        }

                        // The level, 0 to 9, is also the key into Energy_Energy_Level.
                        _return.Energy_Energy_State = Energy_Energy_Level[unEnergy_Num].Split('|')[_userInfo.Mode - 1];
                        _return.Energy_Energy_State_Level = unEnergy_Num;

                    }

                    #endregion ------------------自我能量状态------------------

                    // These three labels use the current record's levels directly. A level that is
                    // not a key of its table throws KeyNotFoundException, and the rest of the pass
                    // is skipped.
                    _return.Jiji_State = Jiji_Level[_lst_InputParameters[_lst_InputParameters.Count - 1].JijiLevel].Split('|')[_userInfo.Mode - 1];
                    _return.ZuKang_State = ZuKang_Level[_lst_InputParameters[_lst_InputParameters.Count - 1].ZuKangLevel].Split('|')[_userInfo.Mode - 1];
                    _return.JinZhang_State = JinZhang_Level[_lst_InputParameters[_lst_InputParameters.Count - 1].JinZhangLevel].Split('|')[_userInfo.Mode - 1];

                    _return.Jiji_State_Level = _lst_InputParameters[_lst_InputParameters.Count - 1].JijiLevel;
                    _return.ZuKang_State_Level = _lst_InputParameters[_lst_InputParameters.Count - 1].ZuKangLevel;
                    _return.JinZhang_State_Level = _lst_InputParameters[_lst_InputParameters.Count - 1].JinZhangLevel;

                    // Fatigue feel levels combine the current ShiYing level with x + y of the
                    // current record. Each stays 0 unless the matching fatigue level is 1.
                    int unViFa = 0;
                    int unMeFa = 0;

                    // For example, ShiYing 3 with xy "11" (sum 2) and visual fatigue 1 gives
                    // visual feel 2. A sum of 3 or 4 gives 1, and higher sums give 0.
                    if (_return.ShiYing_State_Level == 3)
                    {
                        if (_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1] == 2)
                        {
                            if (_return.VisualFatigue_State_Level == 1) { unViFa = 2; }
                            if (_return.MentalFatigue_State_Level == 1) { unMeFa = 2; }
                        }
                        else if ((_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1] == 3) || (_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1] == 4))
                        {
                            if (_return.VisualFatigue_State_Level == 1) { unViFa = 1; }
                            if (_return.MentalFatigue_State_Level == 1) { unMeFa = 1; }
                        }
                    }
                    else if (_return.ShiYing_State_Level == 2)
                    {
                        // ShiYing 2: a sum of 2 gives 3, a sum of 3 or 4 gives 2, and a sum of 5
                        // or 6 gives 1.
                        if (_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1] == 2)
                        {
                            if (_return.VisualFatigue_State_Level == 1) { unViFa = 3; }
                            if (_return.MentalFatigue_State_Level == 1) { unMeFa = 3; }
                        }
                        else if ((_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1] == 3) || (_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1] == 4))
                        {
                            if (_return.VisualFatigue_State_Level == 1) { unViFa = 2; }
                            if (_return.MentalFatigue_State_Level == 1) { unMeFa = 2; }
                        }
                        else if ((_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1] <= 5) || (_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1] == 6))
                        {
                            if (_return.VisualFatigue_State_Level == 1) { unViFa = 1; }
                            if (_return.MentalFatigue_State_Level == 1) { unMeFa = 1; }
                        }
                    }
                    else if (_return.ShiYing_State_Level == 1)
                    {
                        // ShiYing 1: sums up to 4 give 3, and sums of 5 or 6 give 2. ShiYing 0
                        // leaves both feel levels at 0.
                        if (_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1] <= 4)
                        {
                            if (_return.VisualFatigue_State_Level == 1) { unViFa = 3; }
                            if (_return.MentalFatigue_State_Level == 1) { unMeFa = 3; }
                        }
                        else if ((_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1] == 5) || (_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1] == 6))
                        {
                            if (_return.VisualFatigue_State_Level == 1) { unViFa = 2; }
                            if (_return.MentalFatigue_State_Level == 1) { unMeFa = 2; }
                        }
                    }

                    _return.Visual_Fatigue_Feel_State = VisualFatigue_Feel_Level[unViFa].Split('|')[_userInfo.Mode - 1];
                    _return.Visual_Fatigue_Feel_State_Level = unViFa;
                    _return.Mental_Fatigue_Feel_State = MentalFatigue_Feel_Level[unMeFa].Split('|')[_userInfo.Mode - 1];
                    _return.Mental_Fatigue_Feel_State_Level = unMeFa;




                    int unCognitiveStress = 0;
                    // A null CognitiveStress counts as 0. The level, -1 to 2 in the table, is the
                    // key into CognitiveStress_Level.
                    unCognitiveStress = _lst_InputParameters[_lst_InputParameters.Count - 1].CognitiveStress == null ? 0 : Convert.ToInt32(_lst_InputParameters[_lst_InputParameters.Count - 1].CognitiveStress);
                    _return.CognitiveStress_State = CognitiveStress_Level[unCognitiveStress].Split('|')[_userInfo.Mode - 1];
                    _return.CognitiveStress_State_Level = unCognitiveStress;

                    int unEmotionalStress = 0;
                    unEmotionalStress = _lst_InputParameters[_lst_InputParameters.Count - 1].EmotionalStress == null ? 0 : Convert.ToInt32(_lst_InputParameters[_lst_InputParameters.Count - 1].EmotionalStress);
                    _return.EmotionalStress_State = EmotionalStress_Level[unEmotionalStress].Split('|')[_userInfo.Mode - 1];
                    _return.EmotionalStress_State_Level = unEmotionalStress;

                    // Anxiety is judged only on multiples of six records. On other records the
                    // level is forced to 0 with an empty label, so later rules see a non-zero
                    // level only on those same passes.
                    if (_lst_InputParameters.Count % _Windows_Anxiety_Num == 0)
                    {
                        int unAnxiety = 0;

                        int unAnxiety_even = 0;
                        int unAnxiety_odd = 0;
                        int unAnxiety_Sum = 0;

                        List<sbyte?> _lst_Anxiety = new List<sbyte?>();
                        // Collects the eleven most recent Anxiety values, newest first. The
                        // counter of values 1 or 2 restarts at 0 on any other value, null
                        // included, so what remains is the length of the unbroken run reaching the
                        // oldest of the eleven. For example, newest to oldest
                        // 0,0,0,0,0,0,0,1,2,2,1 leaves 4.
                        for (int i = 1; i < _Windows_Anxiety_Num * 2; i++)
                        {
                            _lst_Anxiety.Add(_lst_InputParameters[_lst_InputParameters.Count - i].Anxiety);
                            if (_lst_InputParameters[_lst_InputParameters.Count - i].Anxiety == 2 || _lst_InputParameters[_lst_InputParameters.Count - i].Anxiety == 1)
                            {
                                unAnxiety_even += 1;
                            }
                            else
                            {
                                unAnxiety_even = 0;
                            }
                        }
                        // Slides a six-value window over the eleven values (six positions) and
                        // keeps the highest count of values of at least 1. Null never counts.
                        for (int i = 0; i < _Windows_Anxiety_Num; i++)
                        {
                            unAnxiety_Sum = _lst_Anxiety.GetRange(i, _Windows_Anxiety_Num).Count(x => x >= 1);

                            if (unAnxiety_Sum > unAnxiety_odd)
                            {
                                unAnxiety_odd = unAnxiety_Sum;
                            }
                        }

                        // Four such values in one window give 1. A run of four reaching the oldest
                        // value gives 2, which takes precedence.
                        if (unAnxiety_odd >= 4) { unAnxiety = 1; }
                        if (unAnxiety_even >= 4) { unAnxiety = 2; }

                        _return.Anxiety_State = Anxiety_Level[unAnxiety].Split('|')[_userInfo.Mode - 1];
                        _return.Anxiety_State_Level = unAnxiety;
                    }
                    else
                    {
                        _return.Anxiety_State = ""; _return.Anxiety_State_Level = 0;
                    }

                    // Same scheme as anxiety, applied to the Depression values.
                    if (_lst_InputParameters.Count % _Windows_Depression_Num == 0)
                    {
                        int unDepression = 0;
                        int unDepression_even = 0;
                        int unDepression_odd = 0;
                        int unDepression_Sum = 0;

                        List<sbyte?> _lst_Depression = new List<sbyte?>();
                        for (int i = 1; i < _Windows_Depression_Num * 2; i++)
                        {
                            _lst_Depression.Add(_lst_InputParameters[_lst_InputParameters.Count - i].Depression);
                            if (_lst_InputParameters[_lst_InputParameters.Count - i].Depression == 2 || _lst_InputParameters[_lst_InputParameters.Count - i].Depression == 1)
                            {
                                unDepression_even += 1;
                            }
                            else
                            {
                                unDepression_even = 0;
                            }
                        }

                        for (int i = 0; i < _Windows_Depression_Num; i++)
                        {
                            unDepression_Sum = _lst_Depression.GetRange(i, _Windows_Depression_Num).Count(x => x >= 1);

                            if (unDepression_Sum > unDepression_odd)
                            {
                                unDepression_odd = unDepression_Sum;
                            }
                        }

                        if (unDepression_odd >= 4) { unDepression = 1; }
                        // Level 2 also needs Energy_Energy_State_Level of at most 4. That level is
                        // still -1 until the first energy refresh inside the full block, which
                        // passes this test.
                        if (unDepression_even >= 4 && _return.Energy_Energy_State_Level <= 4 ) { unDepression = 2; }

                        _return.Depression_State = Depression_Level[unDepression].Split('|')[_userInfo.Mode - 1];
                        _return.Depression_State_Level = unDepression;
                    }
                    else
                    {
                        _return.Depression_State = ""; _return.Depression_State_Level = 0;
                    }



                    #region ------------------变化率------------------

                    // Rate code 0 means no change.
                    int unRate_Of_Change = 0;

                    // Jump rule on consecutive xy codes: "33" then "11" gives 1, and "11" then
                    // "33" gives 4. Any other pair gives 0.
                    if (_lst_X_Y_All.Count >= 2)
                    {
                        if (_lst_X_Y_All[_lst_X_Y_All.Count - 2] == "33" && _lst_X_Y_All[_lst_X_Y_All.Count - 1] == "11") { unRate_Of_Change = 1; }
                        if (_lst_X_Y_All[_lst_X_Y_All.Count - 2] == "11" && _lst_X_Y_All[_lst_X_Y_All.Count - 1] == "33") { unRate_Of_Change = 4; }
                        _return.Rate_Of_Change_2 = Rate_Of_Change_2_Level[unRate_Of_Change].Split('|')[_userInfo.Mode - 1];
                        _return.Rate_Of_Change_2_Level = unRate_Of_Change;
                    }
                    // Trend rule, run every six xy codes once twelve exist. It compares the modal
                    // code of the older six with that of the newer six by digit sum. For example,
                    // "33" (6) then "12" (3) differs by 3, giving 2, and the reverse gives 3. A
                    // smaller difference keeps the jump result.
                    if ((_lst_X_Y_All.Count >= _Windows_Changing_Trend_Start_Num * 2) && (_lst_X_Y_All.Count % _Windows_Changing_Trend_Start_Num == 0))
                    {

                        int unRate_Of_Change_value1 = 0;
                        int unRate_Of_Change_value2 = 0;
                        // Older half: the six codes before the most recent six.
                        foreach (var item in _lst_X_Y_All.GetRange(_lst_X_Y_All.Count - (_Windows_Changing_Trend_Start_Num * 2), (_Windows_Changing_Trend_Start_Num)).GroupBy(item => item).OrderByDescending(gro => gro.Count()).Take(1).Select(gro => new { num = gro.Key, Count = gro.Count() }))
                        {
                            unRate_Of_Change_value1 = Convert.ToInt32(item.num.Substring(0, 1)) + Convert.ToInt32(item.num.Substring(1, 1));
                        }
                        foreach (var item in _lst_X_Y_All.GetRange(_lst_X_Y_All.Count - (_Windows_Changing_Trend_Start_Num), (_Windows_Changing_Trend_Start_Num)).GroupBy(item => item).OrderByDescending(gro => gro.Count()).Take(1).Select(gro => new { num = gro.Key, Count = gro.Count() }))
                        {
                            unRate_Of_Change_value2 = Convert.ToInt32(item.num.Substring(0, 1)) + Convert.ToInt32(item.num.Substring(1, 1));
                        }


                        if (unRate_Of_Change_value1 - unRate_Of_Change_value2 >= 3)
                        {
                            unRate_Of_Change = 2;
                        }
                        if (unRate_Of_Change_value2 - unRate_Of_Change_value1 >= 3)
                        {
                            unRate_Of_Change = 3;
                        }
                        _return.Rate_Of_Change_2 = Rate_Of_Change_2_Level[unRate_Of_Change].Split('|')[_userInfo.Mode - 1];
                        _return.Rate_Of_Change_2_Level = unRate_Of_Change;
                    }




                    #endregion ------------------变化率------------------

                    #region ------------------疲劳状态------------------

                    // Fatigue_State_2 is refreshed on multiples of six records. Its value is the
                    // highest grade over up to six overlapping windows.
                    int unFatigue_State_2 = 0;
                    int unFatigue_State_2_Max = 0;

                    string str_xy_Visual_Mental = "";

                    int unVisual_Num = 0;
                    int unMental_Num = 0;

                    if (_lst_InputParameters.Count % _Windows_Fatigue_State_2_Num == 0)
                    {

                        // Window i ends i records before the current one. The bound stops before a
                        // window would start before the xy history: with eight codes only windows
                        // 0 to 2 are tried, and with fewer than six none are, leaving 0.
                        for (int i = 0; i < _Windows_Fatigue_State_2_Num && i <= _lst_X_Y_All.Count - _Windows_Fatigue_State_2_Num; i++)
                        {
                            foreach (var item in _lst_X_Y_All.GetRange(_lst_X_Y_All.Count - _Windows_Fatigue_State_2_Num - i, (_Windows_Fatigue_State_2_Num)).GroupBy(item => item).OrderByDescending(gro => gro.Count()).Take(1).Select(gro => new { num = gro.Key, Count = gro.Count() }))
                            {
                                // The key is the ShiYing level of the window's last record, a bar,
                                // and the window's modal xy code, for example "2|12".
                                str_xy_Visual_Mental = _lst_ShiYing_State_Level_All[_lst_ShiYing_State_Level_All.Count - i - 1] + "|" + item.num;
                            }
                            // Counts records in the same span with visual fatigue 1 and with
                            // mental fatigue 1. Their sum ranges from 0 to 12.
                            unVisual_Num = _lst_Visual_Fatigue_State_Level_All.GetRange(_lst_Visual_Fatigue_State_Level_All.Count - _Windows_Fatigue_State_2_Num - i, _Windows_Fatigue_State_2_Num).Count(x => x == 1);
                            unMental_Num = _lst_Mental_Fatigue_State_Level_All.GetRange(_lst_Mental_Fatigue_State_Level_All.Count - _Windows_Fatigue_State_2_Num - i, _Windows_Fatigue_State_2_Num).Count(x => x == 1);

                            // For "2|12", "2|21" and "2|22": 10 or more gives 3, 8 or 9 gives 2,
                            // and 6 or 7 gives 1. The thresholds 9.96, 7.92 and 6 are compared
                            // against whole counts.
                            if (str_xy_Visual_Mental == "2|12" || str_xy_Visual_Mental == "2|21" || str_xy_Visual_Mental == "2|22")
                            {
                                if ((unVisual_Num + unMental_Num) >= (_Windows_Fatigue_State_2_Num * 2 * 0.83))
                                { unFatigue_State_2 = 3; }
                                else if (((_Windows_Fatigue_State_2_Num * 2) * 0.66) <= (unVisual_Num + unMental_Num) && (unVisual_Num + unMental_Num) < ((_Windows_Fatigue_State_2_Num * 2) * 0.83))
                                { unFatigue_State_2 = 2; }
                                else if (((_Windows_Fatigue_State_2_Num * 2) * 0.50) <= (unVisual_Num + unMental_Num) && (unVisual_Num + unMental_Num) < ((_Windows_Fatigue_State_2_Num * 2) * 0.66))
                                { unFatigue_State_2 = 1; }
                            }
                            else if (str_xy_Visual_Mental == "2|11")
                            {
                                // For "2|11", and below for "1|12", "1|21" and "1|22": 8 or more
                                // gives 3, 6 or 7 gives 2, and 4 or 5 gives 1.
                                if ((unVisual_Num + unMental_Num) >= (_Windows_Fatigue_State_2_Num * 2 * 0.66))
                                { unFatigue_State_2 = 3; }
                                else if (((_Windows_Fatigue_State_2_Num * 2) * 0.50) <= (unVisual_Num + unMental_Num) && (unVisual_Num + unMental_Num) < ((_Windows_Fatigue_State_2_Num * 2) * 0.66))
                                { unFatigue_State_2 = 2; }
                                else if (((_Windows_Fatigue_State_2_Num * 2) * 0.33) <= (unVisual_Num + unMental_Num) && (unVisual_Num + unMental_Num) < ((_Windows_Fatigue_State_2_Num * 2) * 0.50))
                                { unFatigue_State_2 = 1; }
                            }
                            else if (str_xy_Visual_Mental == "1|12" || str_xy_Visual_Mental == "1|21" || str_xy_Visual_Mental == "1|22")
                            {
                                if ((unVisual_Num + unMental_Num) >= (_Windows_Fatigue_State_2_Num * 2 * 0.66))
                                { unFatigue_State_2 = 3; }
                                else if (((_Windows_Fatigue_State_2_Num * 2) * 0.50) <= (unVisual_Num + unMental_Num) && (unVisual_Num + unMental_Num) < ((_Windows_Fatigue_State_2_Num * 2) * 0.66))
                                { unFatigue_State_2 = 2; }
                                else if (((_Windows_Fatigue_State_2_Num * 2) * 0.33) <= (unVisual_Num + unMental_Num) && (unVisual_Num + unMental_Num) < ((_Windows_Fatigue_State_2_Num * 2) * 0.50))
                                { unFatigue_State_2 = 1; }
                            }
                            else if (str_xy_Visual_Mental == "1|11")
                            {
                                // For "1|11": 6 or more gives 3, 4 or 5 gives 2, and 2 or 3 gives
                                // 1. Keys with ShiYing 3 or 0, or with an xy digit of 3, add
                                // nothing to the maximum.
                                if ((unVisual_Num + unMental_Num) >= (_Windows_Fatigue_State_2_Num * 2 * 0.50))
                                { unFatigue_State_2 = 3; }
                                else if (((_Windows_Fatigue_State_2_Num * 2) * 0.33) <= (unVisual_Num + unMental_Num) && (unVisual_Num + unMental_Num) < ((_Windows_Fatigue_State_2_Num * 2) * 0.50))
                                { unFatigue_State_2 = 2; }
                                else if (((_Windows_Fatigue_State_2_Num * 2) * 0.16) <= (unVisual_Num + unMental_Num) && (unVisual_Num + unMental_Num) < ((_Windows_Fatigue_State_2_Num * 2) * 0.33))
                                { unFatigue_State_2 = 1; }
                            }

                            if (unFatigue_State_2 > unFatigue_State_2_Max)
                            {
                                unFatigue_State_2_Max = unFatigue_State_2;
                            }

                        }
                        _return.Fatigue_State_2 = Fatigue_2_Level[unFatigue_State_2_Max].Split('|')[_userInfo.Mode - 1];
                        _return.Fatigue_State_2_Level = unFatigue_State_2_Max;
                        // Appended on every refresh, so Special 1, which runs on the same
                        // multiples of six later in the pass, finds this value at the end.
                        _Lst_Fatigue_State_2_Level_All.Add(_return.Fatigue_State_2_Level);
                    }
                    #endregion ------------------疲劳状态------------------

                    #endregion------------------身体状态------------------


                    #region ------------------行为状态------------------
                    #region------第一层问题------

                    #region ------------------专注状态------------------

                    // Focus looks at the latest six records.
                    if (_lst_InputParameters.Count % _Windows_Focused_Learning_Num == 0)
                    {
                        int unFocused_Learning = 0;

                        bool b_cog = false;
                        bool b_zukang = false;
                        bool b_emo = false;
                        int int_Anxiety = 0;

                        for (int i = 0; i < _Windows_Focused_Learning_Num; i++)
                        {
                            // b_zukang is raised by JijiLevel 3 here. int_Anxiety keeps the
                            // highest non-null Anxiety seen.
                            if ((_lst_InputParameters[_lst_InputParameters.Count - i - 1].CognitiveStress ?? 0) >= 1) { b_cog = true; }
                            if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].JijiLevel == 3) { b_zukang = true; }
                            if ((_lst_InputParameters[_lst_InputParameters.Count - i - 1].EmotionalStress ?? 0) > 0) { b_emo = true; }
                            if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].Anxiety != null)
                            {
                                int_Anxiety = (_lst_InputParameters[_lst_InputParameters.Count - i - 1].Anxiety ?? 0) > int_Anxiety ? Convert.ToInt32(_lst_InputParameters[_lst_InputParameters.Count - i - 1].Anxiety) : int_Anxiety;
                            }
                        }


                        // Cognitive stress together with JijiLevel 3 gives 3 when no anxiety
                        // appeared and 2 otherwise.
                        if (b_cog && b_zukang)
                        {
                            if (int_Anxiety == 0) { unFocused_Learning = 3; } else { unFocused_Learning = 2; }
                        }
                        // Energy_Energy_State_Level of 5 or more with none of the three flags
                        // gives 1. This excludes the rule above, which needs b_cog. Anything else
                        // stays 0.
                        if (_return.Energy_Energy_State_Level >= 5 && b_cog == false && b_zukang == false && b_emo == false)
                        {
                            unFocused_Learning = 1;
                        }

                        _return.Focused_Learning_State = Focused_Learning_Level[unFocused_Learning].Split('|')[_userInfo.Mode - 1];
                        _return.Focused_Learning_State_Level = unFocused_Learning;
                    }
                    #endregion ------------------专注状态------------------

                    #region ------------------情绪波动------------------
                    if (_lst_InputParameters.Count % _Windows_Emotional_Changes_Num == 0)
                    {
                        int unEmotional_Changes = 0;

                        bool b_emotional = false;
                        int un_zukang = 0;
                        int int_Anxiety = 0;
                        bool b_zuzhi = false;
                        bool b_Jiji = false;
                        bool b_Co = false;
                        bool b_De = false;

                        // Flags over the latest six records: any emotional stress, the highest
                        // ZuKang level, the highest anxiety, and any Jiji, cognitive stress or
                        // depression above 0.
                        for (int i = 0; i < _Windows_Emotional_Changes_Num; i++)
                        {
                            if ((_lst_InputParameters[_lst_InputParameters.Count - i - 1].EmotionalStress ?? 0) >= 1) { b_emotional = true; }

                            if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].ZuKangLevel > un_zukang)
                            {
                                un_zukang = _lst_InputParameters[_lst_InputParameters.Count - i - 1].ZuKangLevel;
                            }
                            if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].Anxiety != null)
                            {
                                if ((_lst_InputParameters[_lst_InputParameters.Count - i - 1].Anxiety ?? 0) > int_Anxiety)
                                {
                                    int_Anxiety = Convert.ToInt32(_lst_InputParameters[_lst_InputParameters.Count - i - 1].Anxiety);
                                    // b_zuzhi turns true whenever a value beats the running
                                    // maximum that starts at 0, that is, when any anxiety above 0
                                    // appears.
                                    b_zuzhi = true;
                                }
                            }
                            if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].JijiLevel > 0) { b_Jiji = true; }
                            if ((_lst_InputParameters[_lst_InputParameters.Count - i - 1].CognitiveStress ?? 0) > 0) { b_Co = true; }
                            if ((_lst_InputParameters[_lst_InputParameters.Count - i - 1].Depression ?? 0) > 0) { b_De = true; }

                        }

                        // With emotional stress, anxiety 2 gives 4 if ZuKang reached 3, else 5.
                        // Anxiety 1 gives 4, 3 or 5 for ZuKang 3, 2 or lower. No anxiety leaves 0.
                        if (b_emotional)
                        {
                            if (int_Anxiety == 2)
                            {
                                if (un_zukang == 3) { unEmotional_Changes = 4; } else { unEmotional_Changes = 5; }
                            }
                            else if (int_Anxiety == 1)
                            {
                                if (un_zukang == 3) { unEmotional_Changes = 4; }
                                else if (un_zukang == 2) { unEmotional_Changes = 3; }
                                else { unEmotional_Changes = 5; }
                            }
                            // Overrides to 2 when Jiji or cognitive stress, ZuKang of at least 2,
                            // and depression all appeared.
                            if ((b_Jiji || b_Co) && un_zukang >= 2 && b_De) { unEmotional_Changes = 2; }
                        }
                        // Gives 1 only when there was no emotional stress, no anxiety, no
                        // depression, and ZuKang stayed at most 1. It cannot overwrite the grades
                        // above, which need emotional stress.
                        if (!(b_emotional || b_zuzhi || b_De || un_zukang > 1)) { unEmotional_Changes = 1; }
                        _return.Emotional_Changes_State = Emotional_Changes_Level[unEmotional_Changes].Split('|')[_userInfo.Mode - 1];
                        _return.Emotional_Changes_State_Level = unEmotional_Changes;
                    }
                    #endregion ------------------情绪波动------------------

                    #region ------------------高难度任务1------------------

                    if (_lst_InputParameters.Count % _Windows_Special_1_Num == 0)
                    {
                        int unSpecial_1_Level = 0;

                        bool b_FL = false;
                        bool b_Jiji = false;
                        bool b_CognitiveStress = false;
                        bool b_EmotionalStress = false;

                        // Reads the Fatigue_State_2 grade from this same pass, which must be 2 or
                        // more.
                        if (_Lst_Fatigue_State_2_Level_All[_Lst_Fatigue_State_2_Level_All.Count - 1] >= 2)
                        {
                            b_FL = true;
                        }

                        for (int i = 0; i < _Windows_Special_1_Num; i++)
                        {
                            if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].JijiLevel >= 1) { b_Jiji = true; }
                            if ((_lst_InputParameters[_lst_InputParameters.Count - i - 1].CognitiveStress ?? 0) >= 1) { b_CognitiveStress = true; }
                            if ((_lst_InputParameters[_lst_InputParameters.Count - i - 1].EmotionalStress ?? 0) >= 1) { b_EmotionalStress = true; }

                        }

                        // Level 1 needs that fatigue grade plus, among the latest six records, at
                        // least one each with Jiji, cognitive stress and emotional stress of at
                        // least 1.
                        if (b_FL && b_Jiji != false && b_CognitiveStress != false && b_EmotionalStress)
                        {
                            unSpecial_1_Level = 1;
                        }

                        _return.Special_1_State = Special_1_Level[unSpecial_1_Level].Split('|')[_userInfo.Mode - 1];
                        _return.Special_1_State_Level = unSpecial_1_Level;
                    }
                    #endregion ------------------高难度任务1------------------

                    #region ------------------高难度任务2和3------------------

                    // Runs on multiples of 18 once more than 36 records exist, that is from record
                    // 54 on.
                    if (_lst_InputParameters.Count > _Windows_Special_2_Num * 2 && (_lst_InputParameters.Count) % _Windows_Special_2_Num == 0)
                    {
                        int unSpecial_2_Level = 0;
                        int unSpecial_3_Level = 0;
                        List<bool> lst_special2 = new List<bool>();
                        List<bool> lst_special3 = new List<bool>();

                        // Tries 18 windows of 18 records, oldest first: j = 35 covers records
                        // Count - 35 to Count - 18, and j = 18 covers the latest 18. The first
                        // window that completes the sequence sets level 1 and stops.
                        for (int j = _Windows_Special_2_Num * 2 - 1; j >= _Windows_Special_2_Num; j--)
                        {
                            lst_special2.Clear();
                            for (int i = 0; i < _Windows_Special_2_Num; i++)
                            {
                                // Ordered search in which the list length is the step reached. A
                                // record with Jiji above 0 starts it, a later record with
                                // cognitive stress above 0 advances it, and a still later one with
                                // anxiety above 1 completes it. Each record can advance only one
                                // step.
                                switch (lst_special2.Count)
                                {
                                    case 0:
                                        if (_lst_InputParameters[_lst_InputParameters.Count - (j - i)].JijiLevel > 0)
                                        {
                                            lst_special2.Add(true);
                                        }
                                        break;
                                    case 1:
                                        if ((_lst_InputParameters[_lst_InputParameters.Count - (j - i)].CognitiveStress ?? 0) > 0)
                                        {
                                            lst_special2.Add(true);
                                        }
                                        break;
                                    case 2:
                                        if ((_lst_InputParameters[_lst_InputParameters.Count - (j - i)].Anxiety ?? 0) > 1)
                                        {
                                            lst_special2.Add(true);
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }

                            if (lst_special2.Count(x => x) == 3) { unSpecial_2_Level = 1; break; } 
                        }

                        // Same search for Special 3, with depression above 1 as the final step.
                        for (int j = _Windows_Special_3_Num * 2 - 1; j >= _Windows_Special_3_Num; j--)
                        {
                            lst_special3.Clear();
                            for (int i = 0; i < _Windows_Special_3_Num; i++)
                            {
                                switch (lst_special3.Count)
                                {
                                    case 0:
                                        if (_lst_InputParameters[_lst_InputParameters.Count - (j - i)].JijiLevel > 0)
                                        {
                                            lst_special3.Add(true);
                                        }
                                        break;
                                    case 1:
                                        if ((_lst_InputParameters[_lst_InputParameters.Count - (j - i)].CognitiveStress ?? 0) > 0)
                                        {
                                            lst_special3.Add(true);
                                        }
                                        break;
                                    case 2:
                                        if ((_lst_InputParameters[_lst_InputParameters.Count - (j - i)].Depression ?? 0) > 1)
                                        {
                                            lst_special3.Add(true);
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }

                            if (lst_special3.Count(x => x) == 3) { unSpecial_3_Level = 1; break; }
                        }

                        _return.Special_2_State = Special_2_Level[unSpecial_2_Level].Split('|')[_userInfo.Mode - 1];
                        _return.Special_2_State_Level = unSpecial_2_Level;
                        _return.Special_3_State = Special_3_Level[unSpecial_3_Level].Split('|')[_userInfo.Mode - 1];
                        _return.Special_3_State_Level = unSpecial_3_Level;
                    }

                    #endregion ------------------高难度任务2和3------------------

                    #region ------------------特殊状态------------------
                    // Special states count over the latest six records, and each needs at least
                    // three matching records.
                    if (_lst_InputParameters.Count % _Windows_Special_1_Num == 0)
                    {
                        int unQiFuXinTai_Level = 0;
                        int unQiFuXinTai_Num = 0;
                        // Counts records where both Neuroticism and LowEmotionalStress are 1.
                        // Nulls never match.
                        for (int i = 0; i < _Windows_Special_1_Num; i++)
                        {
                            if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].Neuroticism != null && _lst_InputParameters[_lst_InputParameters.Count - i - 1].LowEmotionalStress != null)
                            {
                                if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].Neuroticism == 1 && _lst_InputParameters[_lst_InputParameters.Count - i - 1].LowEmotionalStress == 1)
                                {
                                    unQiFuXinTai_Num++;
                                }
                            }
                        }

                        int unDiMiZhuangTai_Num = 0;
                        // Counts records with Anxiety 1 and ShiYing level 1.
                        for (int i = 0; i < _Windows_Special_1_Num; i++)
                        {
                            if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].Anxiety != null)
                            {
                                if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].Anxiety == 1)
                                {
                                    if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].ShiYingLevel == 1)
                                    {
                                        unDiMiZhuangTai_Num++;
                                    }
                                }
                            }
                        }


                        bool b_LowDepression = false;
                        bool b_MidDepression = false;
                        int unFuNengLiangZhuangTai_Num = 0;

                        // Counts records with TypeD 1 together with LowDepression 1 or
                        // MidDepression 1. The flags are reset per record, so each record counts
                        // once.
                        for (int i = 0; i < _Windows_Special_1_Num; i++)
                        {
                            b_LowDepression = false;
                            b_MidDepression = false;
                            if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].TypeD != null && _lst_InputParameters[_lst_InputParameters.Count - i - 1].LowDepression != null)
                            {
                                if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].TypeD == 1 && _lst_InputParameters[_lst_InputParameters.Count - i - 1].LowDepression == 1)
                                {
                                    b_LowDepression = true;
                                }
                            }
                            if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].TypeD != null && _lst_InputParameters[_lst_InputParameters.Count - i - 1].MidDepression != null)
                            {
                                if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].TypeD == 1 && _lst_InputParameters[_lst_InputParameters.Count - i - 1].MidDepression == 1)
                                {
                                    b_MidDepression = true;
                                }
                            }
                            if (b_LowDepression || b_MidDepression)
                            {
                                unFuNengLiangZhuangTai_Num++;
                            }
                        }
                        // For example, three of the six records matching give level 1, and two
                        // give 0.
                        if (unQiFuXinTai_Num >= 3) { unQiFuXinTai_Level = 1; }
                        _return.QiFuXinTai_State = QiFuXinTai_Level[unQiFuXinTai_Level].Split('|')[_userInfo.Mode - 1];
                        _return.QiFuXinTai_State_Level = unQiFuXinTai_Level;

                        int unDiMiZhuangTai_Level = 0;
                        if (unDiMiZhuangTai_Num >= 3) { unDiMiZhuangTai_Level = 1; }
                        _return.DiMiZhuangTai_State = DiMiZhuangTai_Level[unDiMiZhuangTai_Level].Split('|')[_userInfo.Mode - 1];
                        _return.DiMiZhuangTai_State_Level = unDiMiZhuangTai_Level;

                        int unFuNengLiangZhuangTai_Level = 0;
                        if (unFuNengLiangZhuangTai_Num >= 3) { unFuNengLiangZhuangTai_Level = 1; }
                        _return.FuNengLiangZhuangTai_State = FuNengLiangZhuangTai_Level[unFuNengLiangZhuangTai_Level].Split('|')[_userInfo.Mode - 1];
                        _return.FuNengLiangZhuangTai_State_Level = unFuNengLiangZhuangTai_Level;
                    }
                    #endregion------------------特殊状态------------------



                    #region------第二层成人------

                    // The rules below run only for Mode 2, and all of them on multiples of six
                    // records.
                    if (_userInfo.Mode == 2)
                    {
                        // Distraction is 2 if any of the latest six records has JijiLevel 3 with
                        // cognitive stress of at least 1. It is 1 if all six have JijiLevel 0,
                        // cognitive stress 0 or -1, and Energy_Energy_State_Level above 4. The two
                        // cannot both hold.
                        if (_lst_InputParameters.Count % _Windows_Depression_Num == 0)
                        {
                            int un_Distraction_Absorbed_Level = 0;
                            List<bool> lst_Distraction_Absorbed_Level = new List<bool>();
                            for (int i = 1; i <= _Windows_Depression_Num; i++)
                            {
                                // A null CognitiveStress makes the record count as not absorbed.
                                if (_lst_InputParameters[_lst_InputParameters.Count - i].CognitiveStress != null)
                                {
                                    if (_lst_InputParameters[_lst_InputParameters.Count - i].JijiLevel == 3 && (_lst_InputParameters[_lst_InputParameters.Count - i].CognitiveStress ?? 0) >= 1)
                                    {
                                        un_Distraction_Absorbed_Level = 2;
                                    }
                                    if (_lst_InputParameters[_lst_InputParameters.Count - i].JijiLevel == 0 && ((_lst_InputParameters[_lst_InputParameters.Count - i].CognitiveStress ?? 0) == 0 || (_lst_InputParameters[_lst_InputParameters.Count - i].CognitiveStress ?? 0) == -1) && _return.Energy_Energy_State_Level > 4)
                                    {
                                        lst_Distraction_Absorbed_Level.Add(true);
                                    }
                                    else
                                    {
                                        lst_Distraction_Absorbed_Level.Add(false);
                                    }
                                }
                                else
                                {
                                    lst_Distraction_Absorbed_Level.Add(false);
                                }
                            }
                            if (lst_Distraction_Absorbed_Level.Count(x => x == true) == _Windows_Depression_Num) { un_Distraction_Absorbed_Level = 1; }

                            _return.Distraction_Absorbed_State = Distraction_Absorbed_Level[un_Distraction_Absorbed_Level].Split('|')[_userInfo.Mode - 1];
                            _return.Distraction_Absorbed_State_Level = un_Distraction_Absorbed_Level;
                        }

                        #region ------------------情绪问题------------------

                        // Emotional disturbance tallies patterns over records with non-null
                        // EmotionalStress. The patterns combine the record with this pass's
                        // anxiety and depression levels, which are fresh here because those also
                        // refresh on multiples of six.
                        if (_lst_InputParameters.Count % _Windows_Depression_Num == 0)
                        {
                            int unEmotional_Disturbance = 0;
                            int un_minggan40 = 0;
                            int un_fml40 = 0;
                            int un_sleep30 = 0;
                            int un_gaoESD = 0;
                            for (int i = 1; i <= _Windows_Depression_Num; i++)
                            {
                                if (_lst_InputParameters[_lst_InputParameters.Count - i].EmotionalStress != null)
                                {
                                    // Counts records with EmotionalStress -1, JinZhang level 0,
                                    // and no current anxiety or depression. All six must match for
                                    // level 1.
                                    if (_lst_InputParameters[_lst_InputParameters.Count - i].EmotionalStress == -1 && _lst_InputParameters[_lst_InputParameters.Count - i].JinZhangLevel == 0 && _return.Anxiety_State_Level == 0 && _return.Depression_State_Level == 0)
                                    {
                                        un_minggan40++;
                                    }
                                    if (_lst_InputParameters[_lst_InputParameters.Count - i].EmotionalStress == 2)
                                    {
                                        if (_return.Depression_State_Level >= 1)
                                        {
                                            un_fml40++;
                                        }
                                    }
                                    if (_lst_InputParameters[_lst_InputParameters.Count - i].EmotionalStress == 2)
                                    {
                                        if (_return.Anxiety_State_Level >= 1)
                                        {
                                            un_sleep30++;
                                        }
                                    }
                                    // un_gaoESD counts a subset of the records in un_sleep30, so
                                    // it can only equal or fall below it.
                                    if (_lst_InputParameters[_lst_InputParameters.Count - i].EmotionalStress == 2 && _lst_InputParameters[_lst_InputParameters.Count - i].ZuKangLevel == 3 && _return.Anxiety_State_Level >= 1)
                                    {
                                        un_gaoESD++;
                                    }
                                }
                            }
                            if (un_minggan40 == _Windows_Depression_Num) { unEmotional_Disturbance = 1; }
                            else if (un_sleep30 > 0 || un_fml40 > 0)
                            {
                                // When gaoESD equals sleep30, the result is 4 unless fml40 is
                                // larger, which gives 2. Otherwise it is 3 unless fml40 is larger,
                                // which gives 2. For example, sleep30 2, gaoESD 2 and fml40 1 give
                                // 4; sleep30 3, gaoESD 1 and fml40 2 give 3.
                                if (un_gaoESD >= un_sleep30)
                                {
                                    if (un_gaoESD >= un_fml40)
                                    {
                                        unEmotional_Disturbance = 4;
                                    }
                                    else
                                    {
                                        unEmotional_Disturbance = 2;
                                    }
                                }
                                else
                                {
                                    if (un_sleep30 >= un_fml40)
                                    {
                                        unEmotional_Disturbance = 3;
                                    }
                                    else
                                    {
                                        unEmotional_Disturbance = 2;
                                    }
                                }
                            }

                            _return.Emotional_Disturbance_State = Emotional_Disturbance_Level[unEmotional_Disturbance].Split('|')[_userInfo.Mode - 1];
                            _return.Emotional_Disturbance_State_Level = unEmotional_Disturbance;
                        }


                        #endregion ------------------情绪问题------------------





                        #region ------------------企业员工的状态------------------

                        // Best practices start at 1 and need Energy_Energy_State_Level above 6,
                        // that is 7 to 9.
                        if (_lst_InputParameters.Count % _Windows_Depression_Num == 0)
                        {
                            int un_Best_Practices_Level = 1;
                            if (_return.Energy_Energy_State_Level > 6)
                            {
                                // Any of the latest six records with JijiLevel 3, cognitive or
                                // emotional stress of at least 1, ZuKang 3, or JinZhang 2 or more
                                // drops the level to 0.
                                for (int i = 1; i <= _Windows_Depression_Num; i++)
                                {
                                    if (_lst_InputParameters[_lst_InputParameters.Count - i].JijiLevel == 3)
                                    {
                                        un_Best_Practices_Level = 0;
                                        break;
                                    }
                                    if ((_lst_InputParameters[_lst_InputParameters.Count - i].CognitiveStress ?? 0) >= 1)
                                    {
                                        un_Best_Practices_Level = 0;
                                        break;
                                    }
                                    if (_lst_InputParameters[_lst_InputParameters.Count - i].ZuKangLevel == 3)
                                    {
                                        un_Best_Practices_Level = 0;
                                        break;
                                    }
                                    if ((_lst_InputParameters[_lst_InputParameters.Count - i].EmotionalStress ?? 0) >= 1)
                                    {
                                        un_Best_Practices_Level = 0;
                                        break;
                                    }
                                    if (_lst_InputParameters[_lst_InputParameters.Count - i].JinZhangLevel >= 2)
                                    {
                                        un_Best_Practices_Level = 0;
                                        break;
                                    }
                                    // These two checks use this pass's levels rather than the
                                    // record, so either level being set gives 0.
                                    if (_return.Anxiety_State_Level >= 1)
                                    {
                                        un_Best_Practices_Level = 0;
                                        break;
                                    }
                                    if (_return.Depression_State_Level >= 1)
                                    {
                                        un_Best_Practices_Level = 0;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                un_Best_Practices_Level = 0;
                            }
                            _return.Best_Practices_State = Best_Practices_Level[un_Best_Practices_Level].Split('|')[_userInfo.Mode - 1];
                            _return.Best_Practices_State_Level = un_Best_Practices_Level;
                        }
                        #endregion ------------------职场年轻人的状态值------------------

                        #region ------------------启动疲劳状态值------------------

                        // Fatigue_Sober needs Fatigue_State_2_Level of 2 or more, as refreshed
                        // earlier in this same pass.
                        if (_lst_InputParameters.Count % _Windows_Depression_Num == 0)
                        {
                            int un_Fatigue_Sober_Level = 0;

                            if (_return.Fatigue_State_2_Level >= 2)
                            {
                                for (int i = 1; i <= _Windows_Depression_Num; i++)
                                {
                                    // One record among the latest six with JijiLevel 3 or
                                    // cognitive stress of at least 1, together with emotional
                                    // stress of at least 1, gives 1.
                                    if (_lst_InputParameters[_lst_InputParameters.Count - i].JijiLevel == 3 || (_lst_InputParameters[_lst_InputParameters.Count - i].CognitiveStress ?? 0) >= 1)
                                    {
                                        if ((_lst_InputParameters[_lst_InputParameters.Count - i].EmotionalStress ?? 0) >= 1)
                                        {
                                            un_Fatigue_Sober_Level = 1;
                                            break;
                                        }
                                    }
                                }
                            }
                            _return.Fatigue_Sober_State = Fatigue_Sober_Level[un_Fatigue_Sober_Level].Split('|')[_userInfo.Mode - 1];
                            _return.Fatigue_Sober_State_Level = un_Fatigue_Sober_Level;
                        }
                        #endregion ------------------启动疲劳状态值------------------
                    }
                    #endregion------第二层成人------
                    #endregion------第一层问题------
                    #endregion ------------------行为状态------------------
                }
                else
                {
                    // Reset branch for passes before the full block can run. It blanks labels and
                    // sets levels to -1, including the fatigue levels written earlier in this
                    // pass. Fields not listed, such as the special and Mode 2 states, keep their
                    // last values.
                    _return.Jiji_State = "";
                    _return.ZuKang_State = "";
                    _return.JinZhang_State = "";
                    _return.Energy_State = "";
                    _return.BM_State = "";
                    _return.VisualFatigue_State_Level = -1;
                    _return.MentalFatigue_State_Level = -1;
                    _return.Energy_Energy_State = "";
                    _return.Rate_Of_Change_2 = "";
                    _return.Visual_Fatigue_Feel_State = "";
                    _return.Mental_Fatigue_Feel_State = "";
                    _return.Fatigue_State_2 = "";
                    _return.Anxiety_State = "";
                    _return.Depression_State = "";
                    _return.CognitiveStress_State = "";
                    _return.EmotionalStress_State = "";
                    _return.Emotional_Changes_State = "";
                    _return.Focused_Learning_State = "";
                    _return.Jiji_State_Level = -1;
                    _return.ZuKang_State_Level = -1;
                    _return.JinZhang_State_Level = -1;
                    _return.Energy_State_Level = -1;
                    _return.BM_State_Level = -1;
                    _return.VisualFatigue_State_Level = -1;
                    _return.MentalFatigue_State_Level = -1;
                    _return.Energy_Energy_State_Level = -1;
                    _return.Rate_Of_Change_2_Level = -1;
                    _return.Visual_Fatigue_Feel_State_Level = -1;
                    _return.Mental_Fatigue_Feel_State_Level = -1;
                    _return.Fatigue_State_2_Level = -1;
                    _return.Anxiety_State_Level = -1;
                    _return.Depression_State_Level = -1;
                    _return.CognitiveStress_State_Level = -1;
                    _return.EmotionalStress_State_Level = -1;
                    _return.Emotional_Changes_State_Level = -1;
                    _return.Focused_Learning_State_Level = -1;
                }




                // Runs after the branch above, so the first record with a ShiYing level above 0 is
                // still reported through the reset branch. Clearing _lst_X_Y_All restarts xy
                // counting from the next record, which paces the energy and trend windows.
                if (_return.ShiYing_State_Level > 0 && Is_First_ShiYing_State == false)//第一次适应状态
                {
                    Is_First_ShiYing_State = true;
                    _lst_X_Y_All.Clear();
                }



                #region ------------------最终输出------------------

                // Output_X blends the majority x with the shares. x 1 gives 1 minus the class -1
                // share; x 2 gives 1.5 plus the class 1 share minus the class -1 share; x 3 gives
                // 2 plus the class 1 share. For example, shares 33.33, 66.67 and 0 give x 2 and an
                // Output_X of 1.5 + 0.33 = 1.83.
                if (unx == 1) { _return.Output_X = 1 - Math.Round(_lst_Hand_Energy_Percentage[2] / 100, 2); }
                else if (unx == 2) { _return.Output_X = 1.5 + Math.Round(_lst_Hand_Energy_Percentage[0] / 100, 2) - Math.Round(_lst_Hand_Energy_Percentage[2] / 100, 2); }
                else { _return.Output_X = 2 + Math.Round(_lst_Hand_Energy_Percentage[0] / 100, 2); }
                // Output_Y maps the current energy class 1, 0, -1 to 5, 3, 1. These output fields
                // are written on every pass, whether or not the full block ran.
                _return.Output_Y = _lst_Hand_Energy_All[_lst_Hand_Energy_All.Count - 1] == 1 ? 5 : _lst_Hand_Energy_All[_lst_Hand_Energy_All.Count - 1] == 0 ? 3 : 1;
                _return.Output_Energy = _lst_Hand_Energy_All[_lst_Hand_Energy_All.Count - 1];
                // Movement level from this pass's evaluation, or 1 when none ran.
                _return.Output_BM = unBM;
                _return.Output_Energy_Percentage = _lst_Hand_Energy_Percentage;
                #endregion ------------------最终输出------------------
            }
            catch (Exception)
            {
            }
        }

        #endregion ------------------线程运算结束------------------

        #region ------------------身体运动------------------
        /// <summary>
        /// 根据手部运动数据判定身体运动等级
        /// </summary>
        private int Hand_Movements(List<double> lst_Hand_BM = null)
        {
            // Works in two layers. First, runs of equal consecutive values are classified; then
            // counts of the classified runs give a level from 1 to 6.
            int unHandReturn = 0;

            double int_Hand_BM_Now = 0;
            double dbTime = 0;
            int intHandBmStart = 0;
            int intHandBmEnd = 0;
            // Appends 1000 as an end marker, so the last real run is followed by a different value
            // and FindIndex can find its end. The caller passes a copy because this method drains
            // the list.
            lst_Hand_BM.Add(1000);
            int_Hand_BM_Now = lst_Hand_BM[0];

            List<HandData> lst_Hand_BM_out = new List<HandData>();
            HandData handEvents = new HandData();

            // Run-length encoding: the front value always starts at index 0, its run ends at the
            // first differing value, and the run is removed. For example, 0,0,0,200,200 plus the
            // marker becomes runs (0, 3) and (200, 2), after which the marker alone is cleared
            // without being recorded.
            do
            {
                if (lst_Hand_BM.Count == 1)
                {
                    lst_Hand_BM.Clear();
                    break;
                }

                else
                {

                    intHandBmStart = lst_Hand_BM.FindIndex(x => x == int_Hand_BM_Now);
                    intHandBmEnd = lst_Hand_BM.FindIndex(x => (x != int_Hand_BM_Now));

                    dbTime = (intHandBmEnd - intHandBmStart);
                    handEvents = new HandData();
                    handEvents.status = int_Hand_BM_Now;
                    handEvents.time = dbTime;
                    lst_Hand_BM_out.Add(handEvents);
                    lst_Hand_BM.RemoveRange(0, intHandBmEnd);

                    int_Hand_BM_Now = lst_Hand_BM[0];
                }
            } while (lst_Hand_BM.Count > 0);

            List<int> lst = new List<int>();

            #region **************第一层判断
            // First layer, over runs in order. A 200 run longer than 20 samples sets 5 and stops.
            // A 100 run longer than 20 sets 4 but scanning continues, so a later long 200 run can
            // still give 5.
            for (int i = 0; i < lst_Hand_BM_out.Count; i++)
            {
                if (lst_Hand_BM_out[i].status == 200 && lst_Hand_BM_out[i].time > 20) { unHandReturn = 5; break; }
                // 200 and 100 runs of 2 to 20 samples each add a token. Single-sample runs add
                // nothing.
                if (lst_Hand_BM_out[i].status == 200 && lst_Hand_BM_out[i].time >= 2 && (lst_Hand_BM_out[i].status == 200 && lst_Hand_BM_out[i].time <= 20))
                {
                    lst.Add(200);
                }
                if (lst_Hand_BM_out[i].status == 100 && lst_Hand_BM_out[i].time > 20) { unHandReturn = 4; }
                if (lst_Hand_BM_out[i].status == 100 && lst_Hand_BM_out[i].time >= 2 && (lst_Hand_BM_out[i].status == 100 && lst_Hand_BM_out[i].time <= 20))
                {
                    lst.Add(100);
                }
                // A 0 run of 20 to 40 samples adds 1, and longer ones add 2. Shorter 0 runs and
                // other values add nothing.
                if (lst_Hand_BM_out[i].status == 0 && lst_Hand_BM_out[i].time >= 20 && (lst_Hand_BM_out[i].status == 0 && lst_Hand_BM_out[i].time <= 40))
                {
                    lst.Add(1);
                }
                if (lst_Hand_BM_out[i].status == 0 && lst_Hand_BM_out[i].time > 40)
                {
                    lst.Add(2);
                }
            }
            #endregion **************第一层判断

            #region ************第二层判断
            // The second layer runs only if no long active run has already decided the level.
            if (unHandReturn != 5 && unHandReturn != 4)
            {

                if (lst.Count == 0) { unHandReturn = 1; }

                int A200 = lst.Count(x => x == 200);
                int A100 = lst.Count(x => x == 100);
                int A1 = lst.Count(x => x == 1);
                int A2 = lst.Count(x => x == 2);
                // sA counts active runs of either strength.
                int sA = A200 + A100;



                // More than five active runs: if 200 runs are at least as many as 100 runs, the
                // result is 5 when there are more than ten or any still period accompanies them
                // (A1 above 1 or any A2), else 3. Otherwise the same test gives 4 or 2. For
                // example, seven 200 runs, two 100 runs and one 1 token give 3.
                if (sA > 5)
                {
                    if (A200 >= A100)
                    {
                        if (sA > 10)
                        {
                            unHandReturn = 5;
                        }
                        else
                        {
                            if (A1 > 1 || A2 > 0)
                            {
                                unHandReturn = 5;
                            }
                            else
                            {
                                unHandReturn = 3;
                            }
                        }

                    }
                    else
                    {
                        if (sA > 10)
                        {
                            unHandReturn = 4;
                        }
                        else
                        {
                            if (A1 > 1 || A2 > 0)
                            {
                                unHandReturn = 4;
                            }
                            else
                            {
                                unHandReturn = 2;
                            }
                        }
                    }
                }
                else if (sA <= 5 && sA > 0)
                {
                    // One to five active runs give 6.
                    unHandReturn = 6;
                }
                else
                {
                    // No active runs give 1, whatever still periods were found.
                    unHandReturn = 1;
                }
            }

            #endregion ************第二层判断

            // The result is always 1 to 6, and all of these are keys of Hand_BM_Level.
            return unHandReturn;
        }
        #endregion ------------------身体运动------------------

        #region ----------委托事件----------
        /// <summary>
        /// 统计事件委托函数
        /// </summary>
        public event State_Handle1 State_Event;

       
        #endregion ----------委托事件定义----------

        #region------------------对应参数字典------------------
        /// <summary>
        /// Label tables: the key is a level, and the value holds pipe-separated columns, one per
        /// Mode. Lookups take column Mode - 1 after Split('|'). A level missing from a table throws
        /// KeyNotFoundException, which ends the pass in the catch.
        /// </summary>
        static Dictionary<int, string> ShiYing_Level = new Dictionary<int, string>
        {
            { 0,"||||"},
            { 1,"适应性低|适应性低|适应性低|适应性低|适应性低"},
            { 2,"适应性中|适应性中|适应性中|适应性中|适应性中"},
            { 3,"适应性高|适应性高|适应性高|适应性高|适应性高"}
        };

        /// <summary>
        /// Only levels 0 and 3 have entries, so JijiLevel must be one of those.
        /// </summary>
        static Dictionary<int, string> Jiji_Level = new Dictionary<int, string>
        {
            { 0,"||||"},
            { 3,"思考状态|思考状态|思考状态|思考状态|思考状态"}
        };

        static Dictionary<int, string> ZuKang_Level = new Dictionary<int, string>
        {
            { 0,"内心认同|内心平顺|内心认同|内心认同|内心认同" },
            { 1,"内心认同|内心平顺|内心认同|内心认同|内心认同"},
            { 2,"内心无奈|不太顺心|内心无奈|内心无奈|内心无奈"},
            { 3,"内心抵触|内心反感|内心抵触|内心抵触|内心抵触"}
        };

        /// <summary>
        /// Entries here hold three columns where the other tables hold five, and level 1 has no
        /// entry.
        /// </summary>
        static Dictionary<int, string> JinZhang_Level = new Dictionary<int, string>
        {
            { 0,"情绪没有波动|情绪没有波动|情绪没有波动"},
            { 2,"情绪波动一般|情绪波动一般|情绪波动一般"},
            { 3,"情绪波动较大|情绪波动较大|情绪波动较大"}
        };

        /// <summary>
        /// Keys are the xy code: the x digit (majority class) then the y digit (current class),
        /// each 1 to 3, so all nine combinations exist.
        /// </summary>
        static Dictionary<string, string> HRV_Energy_Level = new Dictionary<string, string>
        {
            { "33","能量高，兴奋|能量高，兴奋|能量高，兴奋|能量高，兴奋|能量高，兴奋" },
            { "32","能量中，兴奋|能量中，兴奋|能量中，兴奋|能量中，兴奋|能量中，兴奋"},
            { "31","能量低，兴奋|能量低，兴奋|能量低，兴奋|能量低，兴奋|能量低，兴奋"},
            { "23","能量高，平衡|能量高，平衡|能量高，平衡|能量高，平衡|能量高，平衡"},
            { "22","能量中，平衡|能量中，平衡|能量中，平衡|能量中，平衡|能量中，平衡"},
            { "21","能量低，平衡|能量低，平衡|能量低，平衡|能量低，平衡|能量低，平衡"},
            { "13","能量高，低迷|能量高，低迷|能量高，低迷|能量高，低迷|能量高，低迷"},
            { "12","能量中，低迷|能量中，低迷|能量中，低迷|能量中，低迷|能量中，低迷"},
            { "11","能量低，低迷|能量低，低迷|能量低，低迷|能量低，低迷|能量低，低迷"}
        };

        /// <summary>
        /// Levels 1 to 6 come from Hand_Movements.
        /// </summary>
        static Dictionary<int, string> Hand_BM_Level = new Dictionary<int, string>
        {
            { 0,"||||"},
            { 1,"安静无动作|安静无动作|安静无动作|安静无动作|安静无动作"},
            { 2,"间歇性中等动作|间歇性中等动作|间歇性中等动作|间歇性中等动作|间歇性中等动作"},
            { 3,"间歇性大动作|间歇性大动作|间歇性大动作|间歇性大动作|间歇性大动作"},
            { 4,"连续中等动作|连续中等动作|连续中等动作|连续中等动作|连续中等动作"},
            { 5,"连续大动作|连续大动作|连续大动作|连续大动作|连续大动作"},
            { 6,"偶发动作|偶发动作|偶发动作|偶发动作|偶发动作"}
        };

        /// <summary>
        /// Keys are -1, 0 and 1, and a fatigue input outside them throws on lookup.
        /// </summary>
        static Dictionary<int, string> VisualFatigue_Level = new Dictionary<int, string>
        {
            { 0,"||||"},
            { -1,"||||"},
            { 1,"视觉疲劳|视觉疲劳|视觉疲劳|视觉疲劳|视觉疲劳"}
        };


        static Dictionary<int, string> MentalFatigue_Level = new Dictionary<int, string>
        {
            { 0,"||||"},
            { -1,"||||"},
            { 1,"脑力疲劳|脑力疲劳|脑力疲劳|脑力疲劳|脑力疲劳"}
        };

        /// <summary>
        /// Keys 0 to 9 cover every Energy_Energy level: sums of 2 to 9 and adjusted grades of 0 to
        /// 2.
        /// </summary>
        static Dictionary<int, string> Energy_Energy_Level = new Dictionary<int, string>
        {
            { 0,"精力不足，大脑能量低|精力不足，大脑能量低|精力不足，大脑能量低|精力不足，大脑能量低|精力不足，大脑能量低"},
            { 1,"精力不足，大脑能量低|精力不足，大脑能量低|精力不足，大脑能量低|精力不足，大脑能量低|精力不足，大脑能量低"},
            { 2,"精力不足，大脑能量低|精力不足，大脑能量低|精力不足，大脑能量低|精力不足，大脑能量低|精力不足，大脑能量低"},
            { 3,"精力不足，大脑能量低|精力不足，大脑能量低|精力不足，大脑能量低|精力不足，大脑能量低|精力不足，大脑能量低"},
            { 4,"精力不足，大脑能量低|精力不足，大脑能量低|精力不足，大脑能量低|精力不足，大脑能量低|精力不足，大脑能量低"},
            { 5,"精力一般，大脑能量中等|精力一般，大脑能量中等|精力一般，大脑能量中等|精力一般，大脑能量中等|精力一般，大脑能量中等"},
            { 6,"精力一般，大脑能量高|精力一般，大脑能量高|精力一般，大脑能量高|精力一般，大脑能量高|精力一般，大脑能量高"},
            { 7,"精力充沛，大脑能量中等|精力充沛，大脑能量中等|精力充沛，大脑能量中等|精力充沛，大脑能量中等|精力充沛，大脑能量中等"},
            { 8,"精力充沛，大脑能量高|精力充沛，大脑能量高|精力充沛，大脑能量高|精力充沛，大脑能量高|精力充沛，大脑能量高"},
            { 9,"精力充沛，大脑能量高|精力充沛，大脑能量高|精力充沛，大脑能量高|精力充沛，大脑能量高|精力充沛，大脑能量高"}
        };

        /// <summary>
        /// Levels 1 and 4 come from the jump rule, and 2 and 3 from the trend rule.
        /// </summary>
        static Dictionary<int, string> Rate_Of_Change_2_Level = new Dictionary<int, string>
        {
            { 0,"状态维持不变|状态维持不变|状态维持不变|状态维持不变|状态维持不变"},
            { 1,"一下子放松了|一下子放松了|一下子放松了|一下子放松了|一下子放松了"},
            { 2,"身心逐渐松弛|身心逐渐松弛|身心逐渐松弛|身心逐渐松弛|身心逐渐松弛"},
            { 3,"精神逐渐振作|精神逐渐振作|精神逐渐振作|精神逐渐振作|精神逐渐振作"},
            { 4,"一下子振作精神|一下子振作精神|一下子振作精神|一下子振作精神|一下子振作精神"}
        };

        /// <summary>
        /// Keys 0 to 3 match the feel grades set from ShiYing and x + y.
        /// </summary>
        static Dictionary<int, string> VisualFatigue_Feel_Level = new Dictionary<int, string>
        {
            { 0,"无视觉疲劳感|无视觉疲劳感|无视觉疲劳感|无视觉疲劳感|无视觉疲劳感" },
            { 1,"眼睛有点酸|眼睛有点酸|眼睛有点酸|眼睛有点酸|眼睛有点酸"},
            { 2,"视觉疲劳倾向|视觉疲劳倾向|视觉疲劳倾向|视觉疲劳倾向|视觉疲劳倾向"},
            { 3,"视觉疲劳感|视觉疲劳感|视觉疲劳感|视觉疲劳感|视觉疲劳感"}
        };

        static Dictionary<int, string> MentalFatigue_Feel_Level = new Dictionary<int, string>
        {
            { 0,"无脑力疲劳感|无脑力疲劳感|无脑力疲劳感|无脑力疲劳感|无脑力疲劳感" },
            { 1,"脑力疲劳倾向|脑力疲劳倾向|脑力疲劳倾向|脑力疲劳倾向|脑力疲劳倾向"},
            { 2,"脑力疲劳感|脑力疲劳感|脑力疲劳感|脑力疲劳感|脑力疲劳感"},
            { 3,"明显脑力疲劳感|明显脑力疲劳感|明显脑力疲劳感|明显脑力疲劳感|明显脑力疲劳感"}
        };

        /// <summary>
        /// Keys 0 to 3 match the windowed fatigue grades.
        /// </summary>
        static Dictionary<int, string> Fatigue_2_Level = new Dictionary<int, string>
        {
            { 0,"无疲劳状态|无疲劳状态|无疲劳状态|无疲劳状态|无疲劳状态" },
            { 1,"疲劳指数低|疲劳指数低|疲劳指数低|疲劳指数低|疲劳指数低"},
            { 2,"疲劳指数中等|疲劳指数中等|疲劳指数中等|疲劳指数中等|疲劳指数中等"},
            { 3,"疲劳指数高|疲劳指数高|疲劳指数高|疲劳指数高|疲劳指数高"}
        };

        /// <summary>
        /// -1 is included because a record may carry cognitive stress -1.
        /// </summary>
        static Dictionary<int, string> CognitiveStress_Level = new Dictionary<int, string>
        {
            { -1,"正常应对|正常应对|正常应对|正常应对|正常应对" },
            { 0,"正常应对|正常应对|正常应对|正常应对|正常应对" },
            { 1,"思考状态|想事儿了|思考状态|思考状态|思考状态" },
            { 2,"压力应对|想难题了|压力应对|压力应对|压力应对"}
        };

        /// <summary>
        /// Keys -1 to 2 cover the EmotionalStress values that records carry, with null already
        /// mapped to 0.
        /// </summary>
        static Dictionary<int, string> EmotionalStress_Level = new Dictionary<int, string>
        {
            { -1,"||||" },
            { 0,"||||" },
            { 1,"情绪波动|情绪应对|情绪波动|情绪波动|情绪波动" },
            { 2,"情绪波动|情绪压力|情绪波动|情绪波动|情绪波动"}
        };

        /// <summary>
        /// Levels 0 to 2 come from the window test and the run test.
        /// </summary>
        static Dictionary<int, string> Anxiety_Level = new Dictionary<int, string>
        {
            { 0,"||||" },
            { 1,"紧张情绪|情绪紧张|紧张情绪|紧张情绪|紧张情绪" },
            { 2,"紧张状态|紧张状态|紧张状态|紧张状态|紧张状态"}
        };
        static Dictionary<int, string> Depression_Level = new Dictionary<int, string>
        {
            { 0,"||||" },
            { 1,"情绪低落|情绪低落|情绪低落|情绪低落|情绪低落" },
            { 2,"出现睡意|昏昏欲睡|出现睡意|出现睡意|出现睡意"}
        };
        /// <summary>
        /// Keys 0 to 3 as set by the focus rule.
        /// </summary>
        static Dictionary<int, string> Focused_Learning_Level = new Dictionary<int, string>
        {
            { 0,"适度专注|适度专注|适度专注|适度专注|适度专注" },
            { 1,"大脑放空|大脑放空|大脑放空|大脑放空|大脑放空" },
            { 2,"绞尽脑汁|绞尽脑汁|绞尽脑汁|绞尽脑汁|绞尽脑汁" },
            { 3,"最佳专注状态|最佳专注状态|最佳专注状态|最佳专注状态|最佳专注状态"}
        };

        /// <summary>
        /// Keys 0 to 5 as set by the emotional change rule.
        /// </summary>
        static Dictionary<int, string> Emotional_Changes_Level = new Dictionary<int, string>
        {
            { 0,"稳定正常|稳定正常|稳定正常|稳定正常|稳定正常" },
            { 1,"内心平静|内心平静|内心平静|内心平静|内心平静" },
            { 2,"内心失落|内心失落|内心失落|内心失落|内心失落" },
            { 3,"内心不爽|内心不爽|内心不爽|内心不爽|内心不爽" },
            { 4,"反感情绪|反感情绪|反感情绪|反感情绪|反感情绪" },
            { 5,"紧张情绪|紧张情绪|紧张情绪|紧张情绪|紧张情绪"}
        };

        /// <summary>
        /// The special tables hold only levels 0 and 1.
        /// </summary>
        static Dictionary<int, string> Special_1_Level = new Dictionary<int, string>
        {
            { 0,"||||" },
            { 1,"强打精神|强打精神|强打精神|强打精神|强打精神" }
        };
        static Dictionary<int, string> Special_2_Level = new Dictionary<int, string>
        {
            { 0,"||||" },
            { 1,"高难度任务导致紧张|高难度任务导致紧张|高难度任务导致紧张|高难度任务导致紧张|高难度任务导致紧张"}
        };
        static Dictionary<int, string> Special_3_Level = new Dictionary<int, string>
        {
            { 0,"||||" },
            { 1,"高难度任务导致失落|高难度任务导致失落|高难度任务导致失落|高难度任务导致失落|高难度任务导致失落"}
        };
        /// <summary>
        /// Keys 0 to 2 as set by the distraction rule. This rule runs only in Mode 2, so the second
        /// column is the one read.
        /// </summary>
        static Dictionary<int, string> Distraction_Absorbed_Level = new Dictionary<int, string>
        {
            { 0,"正常|正常|正常|正常|正常" },
            { 1,"专心|专心|专心|专心|专心" },
            { 2,"分心|分心|分心|分心|分心"}
        };
        /// <summary>
        /// Keys 0 to 4 as set by the emotional disturbance rule, which is also read only through
        /// the second column.
        /// </summary>
        static Dictionary<int, string> Emotional_Disturbance_Level = new Dictionary<int, string>
        {
            { 0,"无|无|无|无|无" },
            { 1,"平静|内心平静|平静|平静|平静" },
            { 2,"抑郁|抑郁情绪|抑郁|抑郁|抑郁" },
            { 3,"焦虑|焦虑情绪|焦虑|焦虑|焦虑" },
            { 4,"愤怒|愤怒情绪|愤怒|愤怒|愤怒" }
        };
        /// <summary>
        /// Keys 0 and 1 from the best practices test, read in Mode 2 only.
        /// </summary>
        static Dictionary<int, string> Best_Practices_Level = new Dictionary<int, string>
        {
            { 0,"||||" },
            { 1,"最佳状态|最佳操作状态|最佳状态|最佳状态|最佳状态"}
        };
        static Dictionary<int, string> Fatigue_Sober_Level = new Dictionary<int, string>
        {
            { 0,"||||" },
            { 1,"||||" }
        };
        /// <summary>
        /// Keys 0 and 1 from the three-of-six counts over the latest six records.
        /// </summary>
        static Dictionary<int, string> QiFuXinTai_Level = new Dictionary<int, string>
        {
            { 0,"||||" },
            { 1,"起伏心态|起伏心态|起伏心态|起伏心态|起伏心态"}
        };
        static Dictionary<int, string> DiMiZhuangTai_Level = new Dictionary<int, string>
        {
            { 0,"||||" },
            { 1,"低迷状态|低迷状态|低迷状态|低迷状态|低迷状态"}
        };
        static Dictionary<int, string> FuNengLiangZhuangTai_Level = new Dictionary<int, string>
        {
            { 0,"||||" },
            { 1,"负能量状态|负能量状态|负能量状态|负能量状态|负能量状态"}
        };
        #endregion------------------对应参数字典------------------
    }
}
