/*
 * Turns a stream of readings into sleep indicators on a background thread. AddData queues one
 * scalar value together with exactly 50 body-movement records. An event from the SleepContent
 * created in the constructor starts, or restarts, a worker that runs CalculationData, which takes
 * one value and its 50 records per pass. Each pass updates trend flags over the last 12 values,
 * energy and wake/loss flags over all values, and an unrest index from the 50 records; once 30
 * values have gathered it also decides a new sleep stage. It then fills a SleepParameter and
 * raises Sleep_Change_Event, while Dispose stops the worker and clears all accumulated state.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;

namespace Sleep
{
    /// <summary>
    /// Publishes its results through a separate SleepParameter instance built inside
    /// CalculationData. The list fields below are written by the worker thread; only _lstDataTemp
    /// and _lst_bm_Temp are shared with AddData, under the lock on _lstDataTemp.
    /// </summary>
    public class SleepAssessment : SleepParameter
    {


        #region 变量区
        


        /// <summary>
        /// Created in the constructor; its SleepChange_Event is what launches CalculationData, and
        /// Start only forwards to it.
        /// </summary>
        private SleepContent _sleepContent;

     


        private BM_Parameter _bm_parameter;
        /// <summary>
        /// Worker running CalculationData; replaced each time the SleepContent event fires.
        /// </summary>
        private Thread threadSleep;

        /// <summary>
        /// Largest value in the current 12-value window; 0 until the second value arrives.
        /// </summary>
        private double _Max;

        private double _Min;


        /// <summary>
        /// Index in _lstData of the first occurrence of _Max; compared with _Min_t to give the sign
        /// of _Amplitude_Sign.
        /// </summary>
        private int _Max_t;

        private int _Min_t;


        /// <summary>
        /// Loop flag for CalculationData; once cleared, the worker exits at its next loop check.
        /// </summary>
        bool IsDo = false;


        /// <summary>
        /// Input queue with one value per accepted AddData call, consumed from the front by the
        /// worker; the lock on this list also guards _lst_bm_Temp.
        /// </summary>
        private List<double> _lstDataTemp = new List<double>();

        /// <summary>
        /// Sliding window of the newest values, at most 12 after each pass.
        /// </summary>
        private List<double> _lstData = new List<double>();

        /// <summary>
        /// Every value consumed since start; its running mean drives _Energy, and its last three
        /// entries drive the wake and loss checks.
        /// </summary>
        private List<double> _LstDataAll = new List<double>();

        /// <summary>
        /// One signed range per sample, computed in the amplitude step of CalculationData.
        /// </summary>
        private List<double> _Amplitude_Sign = new List<double>();

        /// <summary>
        /// 1 when the mean of _A_Mean exceeds 0.7, else 0; _Change_Rate_2 is the falling
        /// counterpart, -1 when the mean of _B_Mean is below -0.7.
        /// </summary>
        private List<double> _Change_Rate_1 = new List<double>();

        private List<double> _Change_Rate_2 = new List<double>();


        /// <summary>
        /// _A gets 1 per sample where the window rose by more than 1 from oldest to newest, and _B
        /// gets -1 where it fell by more than 1; the _Mean lists keep averages of them, and the
        /// _Temp lists are scratch copies.
        /// </summary>
        private List<double> _A = new List<double>();
        private List<double> _B = new List<double>();
        private List<double> _A_Temp = new List<double>();
        private List<double> _B_Temp = new List<double>();
        private List<double> _A_Mean = new List<double>();
        private List<double> _B_Mean = new List<double>();

        /// <summary>
        /// _Low_High_Wave gets one entry per sample: the most frequent High_Wave+Low_Wave sum of
        /// each block of 30, held until the next block completes; _Low_High_Wave_Temp collects the
        /// current block.
        /// </summary>
        private List<int> _Low_High_Wave = new List<int>();
        private List<int> _High_Wave = new List<int>();
        private List<int> _Low_Wave = new List<int>();
        private List<int> _Low_High_Wave_Temp = new List<int>();

        /// <summary>
        /// _High_A and _Low_A flag the newest value as above or below 70 over the last 12 samples;
        /// exactly 70 sets neither. Their averages are appended to _High_Mean and _Low_Mean.
        /// </summary>
        private List<int> _High_A = new List<int>();
        private List<int> _Low_A = new List<int>();
        private List<double> _High_Mean = new List<double>();
        private List<double> _Low_Mean = new List<double>();

        /// <summary>
        /// Per-sample flags: _Awaken is 1 when the last three values are all at least 80, and
        /// _Be_Lost is -1 when they are all at most 20. _Energy is 1, 0 or -1 from the overall
        /// mean, and _Energy_Percentage holds three shares in the order 1, 0, -1.
        /// </summary>
        private List<int> _Awaken = new List<int>();
        private List<int> _Be_Lost = new List<int>();
        private List<int> _Energy = new List<int>();
        private List<double> _Energy_Percentage = new List<double>();


        /// <summary>
        /// 醒失检测个数
        /// </summary>
        private int _Awaken_Be_Lost_Num = 3;

        /// <summary>
        /// Scratch result shared by the wake and loss scans; each scan overwrites it.
        /// </summary>
        private bool _Is_Detected = false;


        /// <summary>
        /// Values since the last stage decision; emptied each time it reaches 30 and a stage is
        /// decided.
        /// </summary>
        private List<double> _lst_Sleep_Data = new List<double>();

        /// <summary>
        /// One stage code per sample.
        /// </summary>
        private List<int> _Sleep_Stages = new List<int>();

        private List<int> _Sleep_Stages_Temp = new List<int>();

        private List<int> _Sleep_3 = new List<int>();

        private List<int> _Sleep_2 = new List<int>();

        private List<int> _Sleep_1 = new List<int>();

        private List<int> _Sleep_Amplitude = new List<int>();


        /// <summary>
        /// Stage bands on the 30-value mean: the deep band runs from _Sleep_Deep_1 to _Sleep_Deep_2
        /// inclusive, and the shallow band runs above _Sleep_Shallow_1 up to _Sleep_Shallow_2.
        /// These defaults are overwritten on every pass by the energy-based switch.
        /// </summary>
        private int _Sleep_Deep_1 = 0;

        private int _Sleep_Deep_2 = 45;


        private int _Sleep_Shallow_1 = 35;

        private int _Sleep_Shallow_2 = 65;


        private int _Sleep_Sober_Awaken_1 = 60;

        private int _Sleep_Sober_Awaken_2 = 100;

        /// <summary>
        /// _lst_bm_Temp queues 50 records per queued value; _lst_bm holds the 50 records taken for
        /// the current pass, read as 10 groups of 5.
        /// </summary>
        private List<BM> _lst_bm_Temp = new List<BM>();

        private List<BM> _lst_bm = new List<BM>();

        List<int> BM = new List<int>();

        private double douBM1 = 0;
        private double douBM2 = 0;
        private double douBM3 = 0;
        private double douBM4 = 0;
        private double douBM5 = 0;


        private List<double> _bm_Temp = new List<double>();


        private int Sleep_aaa = 0;

        /// <summary>
        /// _Body_Movement keeps every unrest index; _Body_Movement_10M keeps only those since the
        /// last stage decision, so at most 30.
        /// </summary>
        private List<int> _Body_Movement = new List<int>();

        private List<int> _Body_Movement_10M = new List<int>();

        /// <summary>
        /// Selects the threshold set in the unrest and staging switches, compared against Mode
        /// values.
        /// </summary>
        private int _Mode = 0;




        #endregion


        #region 事件区
        /// <summary>
        /// Raised from the worker thread once per consumed sample, always with the same
        /// SleepParameter instance, so a subscriber that keeps the reference sees it change on the
        /// next sample.
        /// </summary>
        public event Sleep_Handle Sleep_Change_Event;

        #endregion




        #region 构造函数
        /// <summary>
        /// Only subscribes to the SleepContent event; no worker runs until that event fires.
        /// </summary>
        public SleepAssessment(int vMode)
        {

            _Mode = vMode;



            _bm_parameter = new BM_Parameter();

            _sleepContent = new SleepContent();
            _sleepContent.SleepChange_Event += _SleepContent_SleepChange_Event;




        }
        #endregion



        #region 方法区


        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="vData"></param>
        public void AddData(SleepData vData)
        {
            try
            {

                // A null bm list or one not exactly 50 long is dropped silently, because the
                // worker always takes 50 records per value; any exception here is swallowed too.
                if (vData.bm != null)
                {

                    if (vData.bm.Count == 50)
                    {
                        // Both queues are appended under one lock so the worker never sees a value
                        // without its 50 records.
                        lock (_lstDataTemp)
                        {
                            _lstDataTemp.Add(vData.data);
                            _lst_bm_Temp.AddRange(vData.bm);
                        }

                    }


                }


            }
            catch (Exception ex)
            {


            }





        }




        /// <summary>
        /// 开始
        /// </summary>
        public void Start()
        {
            // Starts only the SleepContent; the worker itself is started by its change event.
            _sleepContent.Start();
        }


        /// <summary>
        /// 关闭
        /// </summary>
        public void Dispose()
        {

            // Clearing the flag lets CalculationData leave its loop; Join waits at most one
            // second, and the clearing below goes ahead either way.
            IsDo = false;

            if (threadSleep != null)
            {
                if (threadSleep.IsAlive)
                {
                    threadSleep.Join(1000);
                }

            }


            // Start calls into this field, so the instance cannot be started again after Dispose.
            _sleepContent = null;




            // Resets every accumulator so the trend windows, stage history and counts start empty.
            _lstDataTemp.Clear();

            _lstData.Clear();

            _LstDataAll.Clear();

            _Max = 0;

            _Min = 0;


            _Max_t = 0;

            _Min_t = 0;




            _Amplitude_Sign.Clear();

            _Change_Rate_1.Clear();

            _Change_Rate_2.Clear();




            _A.Clear();
            _B.Clear();
            _A_Temp.Clear();
            _B_Temp.Clear();
            _A_Mean.Clear();
            _B_Mean.Clear();




            _Low_High_Wave.Clear();
            _Low_High_Wave_Temp.Clear();
            _High_Wave.Clear();
            _Low_Wave.Clear();
            _High_A.Clear();
            _Low_A.Clear();
            _High_Mean.Clear();
            _Low_Mean.Clear();




            _Energy.Clear();
            _Energy_Percentage.Clear();
            _Awaken.Clear();
            _Be_Lost.Clear();


            _lst_Sleep_Data.Clear();

            _Sleep_Stages.Clear();

            _lst_bm_Temp.Clear();

            _lst_bm.Clear();

            BM.Clear();

            _bm_Temp.Clear();
            _Body_Movement.Clear();
            _Body_Movement_10M.Clear();


        }




        #endregion


        #region 事件区


        /// <summary>
        /// Stops any running worker by clearing the flag, joining for up to one second and setting
        /// the flag again, then starts a fresh thread on CalculationData. The accumulated lists are
        /// kept, so the new worker continues from the existing history.
        /// </summary>
        private void _SleepContent_SleepChange_Event()
        {


            IsDo = true;

            if (threadSleep != null)
            {
                if (threadSleep.IsAlive)
                {
                    IsDo = false; threadSleep.Join(1000); IsDo = true;
                }

            }


            threadSleep = null;

            threadSleep = new Thread(CalculationData);

            threadSleep.Start();



        }


        #endregion



        #region 多线程区


        /// <summary>
        /// 计算数据
        /// </summary>
        private void CalculationData()
        {


            // Loop counters reused by several steps below.
            int i = 0;

            int b = 0;


            // One output object, reused for every event this worker raises.
            SleepParameter sleepParameter = new SleepParameter();

            // Block result of High_Wave+Low_Wave, repeated each pass until 30 new sums complete a
            // block; 0 before the first block.
            int lowHighWave = 0;

            // Seed stage 3 gives the smoothing step a previous stage; because of it, the first
            // decided stage is always 1 or 3.
            _Sleep_Stages.Add(3);

            // dataMoveBI holds the ten per-group movement levels of the current pass and is
            // cleared after the unrest index is derived.
            List<double> dataMove = new List<double>();
            List<int> dataMoveBI = new List<int>();



            // Runs until IsDo is cleared; a pass with empty queues does nothing and the loop
            // checks again at once.
            while (IsDo)
            {


                // Any exception in a pass is swallowed and the loop moves on to the next pass; a
                // pass that fails after dequeuing loses that sample's remaining updates.
                try
                {

                    if (_lstDataTemp.Count > 0 && _lst_bm_Temp.Count > 0)
                    {

                        #region 振幅符号


                        // Takes the front value and its 50 records under the same lock AddData
                        // uses; the value goes to the 12-value window, the full history and the
                        // staging buffer.
                        lock (_lstDataTemp)
                        {
                            _LstDataAll.Add(_lstDataTemp[0]);



                            _lstData.Add(_lstDataTemp[0]);


                            _lst_Sleep_Data.Add(_lstDataTemp[0]);

                            _lst_bm = _lst_bm_Temp.GetRange(0, 50);

                            _lstDataTemp.RemoveRange(0, 1);

                            _lst_bm_Temp.RemoveRange(0, 50);
                        }




                        // Filling phase: up to 12 values the window only grows; from the 13th
                        // value the else branch drops the oldest, so the window stays at 12.
                        if (_lstData.Count <= 12)
                        {
                            // The first value has no trend yet, so each trend list gets a 0
                            // placeholder entry.
                            if (_lstData.Count == 1)
                            {

                                _Max = 0;

                                _Min = 0;

                                _Max_t = 0;

                                _Min_t = 0;




                                _A.Add(0);

                                _B.Add(0);

                                _A_Mean.Add(0);

                                _B_Mean.Add(0);




                                _Change_Rate_1.Add(0);

                                _Change_Rate_2.Add(0);






                            }
                            else
                            {


                                _Max = _lstData.Max();

                                _Min = _lstData.Min();


                                // FindIndex returns the first position of an equal value, so with
                                // repeats the earliest occurrence counts.
                                _Max_t = _lstData.FindIndex(item => item.Equals(_Max));


                                _Min_t = _lstData.FindIndex(item => item.Equals(_Min));



                                // Trend from oldest to newest in the window: for a window 40, 41,
                                // 42, 43 the difference 3 is above 1, so _A gets 1 and _B gets 0.
                                _A.Add(_lstData[_lstData.Count - 1] - _lstData[0] > 1 ? 1 : 0);

                                _B.Add(_lstData[_lstData.Count - 1] - _lstData[0] < -1 ? -1 : 0);





                                // The mean skips the first placeholder 0 of _A: after three values
                                // with _A = [0,1,1], _A_Temp is [1,1] and 1 is appended to
                                // _A_Mean.
                                _A_Temp = _A.ToList();

                                _A_Temp.RemoveRange(0, 1);

                                _A_Mean.Add(_A_Temp.Average());




                                _B_Temp = _B.ToList();

                                _B_Temp.RemoveRange(0, 1);

                                _B_Mean.Add(_B_Temp.Average());


                                // The rising flag needs the mean of all _A_Mean entries above 0.7;
                                // the falling flag mirrors it below -0.7.
                                _Change_Rate_1.Add(_A_Mean.Average() > 0.7 ? 1 : 0);

                                _Change_Rate_2.Add(_B_Mean.Average() < -0.7 ? -1 : 0);




                            }





                            // A newest value of exactly 70 adds 0 to both lists.
                            _High_A.Add(_lstData[_lstData.Count - 1] > 70 ? 1 : 0);

                            _Low_A.Add(_lstData[_lstData.Count - 1] < 70 ? 1 : 0);

                            _High_Mean.Add(_High_A.Average());

                            _Low_Mean.Add(_Low_A.Average());



                        }
                        else
                        {

                            // The window is full: drop the oldest so _lstData holds the last 12
                            // values.
                            _lstData.RemoveRange(0, 1);

                            _Max = _lstData.Max();

                            _Min = _lstData.Min();


                            _Max_t = _lstData.FindIndex(item => item.Equals(_Max));


                            _Min_t = _lstData.FindIndex(item => item.Equals(_Min));



                            _A.Add(_lstData[_lstData.Count - 1] - _lstData[0] > 1 ? 1 : 0);

                            _B.Add(_lstData[_lstData.Count - 1] - _lstData[0] < -1 ? -1 : 0);





                            // _A and _B stay at 12 entries. _A_Mean and _B_Mean lose their oldest
                            // entry before the new mean is added, so they also stay at 12.
                            _A.RemoveRange(0, 1);

                            _B.RemoveRange(0, 1);

                            _A_Mean.RemoveRange(0, 1);

                            _B_Mean.RemoveRange(0, 1);


                            _A_Mean.Add(_A.Average());

                            _B_Mean.Add(_B.Average());


                            _Change_Rate_1.Add(_A_Mean.Average() > 0.7 ? 1 : 0);

                            _Change_Rate_2.Add(_B_Mean.Average() < -0.7 ? -1 : 0);





                            // Keeps _High_A and _Low_A at 12 entries, while _High_Mean and
                            // _Low_Mean still grow by one per pass.
                            _High_A.RemoveRange(0, 1);

                            _Low_A.RemoveRange(0, 1);

                            _High_A.Add(_lstData[_lstData.Count - 1] > 70 ? 1 : 0);

                            _Low_A.Add(_lstData[_lstData.Count - 1] < 70 ? 1 : 0);

                            _High_Mean.Add(_High_A.Average());

                            _Low_Mean.Add(_Low_A.Average());



                        }




                        // Energy from the mean of every value seen: 63 or more gives 1, 45 up to
                        // 63 gives 0, below 45 gives -1.
                        if (_LstDataAll.Average() >= 63)
                        {

                            _Energy.Add(1);

                        }
                        else if (_LstDataAll.Average() >= 45)
                        {
                            _Energy.Add(0);


                        }
                        else
                        {
                            _Energy.Add(-1);

                        }




                        // Recomputed from the whole _Energy history on each pass; labels
                        // [1,1,0,-1] give 50, 25, 25. _Energy is never empty here because an entry
                        // was just added.
                        _Energy_Percentage.Clear();

                        _Energy_Percentage.Add(Math.Round((double)(_Energy.Count(s => s == 1)) / _Energy.Count * 100, 2));
                        _Energy_Percentage.Add(Math.Round((double)(_Energy.Count(s => s == 0)) / _Energy.Count * 100, 2));
                        _Energy_Percentage.Add(Math.Round((double)(_Energy.Count(s => s == -1)) / _Energy.Count * 100, 2));



                        // Needs at least three values; before that, both flags are 0.
                        if (_LstDataAll.Count >= _Awaken_Be_Lost_Num)
                        {
                            //醒检测
                            i = 1;

                            // Walks back from the newest value and stops at the first value below
                            // 80; a tail of 85, 90, 79 fails at 79, so _Awaken gets 0.
                            while (i <= _Awaken_Be_Lost_Num)
                            {

                                if (_LstDataAll[_LstDataAll.Count - i] >= 80)
                                {

                                    _Is_Detected = true;

                                }
                                else
                                {

                                    _Is_Detected = false;

                                    break;


                                }


                                i++;
                            }



                            _Awaken.Add(_Is_Detected ? 1 : 0);




                            //失检测
                            i = 1;

                            // Same walk for loss, requiring each of the last three values to be at
                            // most 20.
                            while (i <= _Awaken_Be_Lost_Num)
                            {

                                if (_LstDataAll[_LstDataAll.Count - i] <= 20)
                                {

                                    _Is_Detected = true;


                                }
                                else
                                {

                                    _Is_Detected = false;

                                    break;


                                }


                                i++;
                            }




                            _Be_Lost.Add(_Is_Detected ? -1 : 0);



                        }
                        else
                        {
                            _Awaken.Add(0);

                            _Be_Lost.Add(0);


                        }




                        // Only a window reaching both above 65 and below 35 yields a nonzero
                        // amplitude, positive when the maximum comes after the minimum. A minimum
                        // of 30 at index 2 and a maximum of 70 at index 5 give +40; the reverse
                        // order gives -40.
                        if (_Max > 65 && _Min < 35)
                        {

                            if (_Max_t > _Min_t)
                            {
                                _Amplitude_Sign.Add(_Max - _Min);

                            }
                            else if (_Max_t == _Min_t)
                            {
                                _Amplitude_Sign.Add(0);

                            }
                            else
                            {
                                _Amplitude_Sign.Add((_Max - _Min) * -1);

                            }


                        }
                        else
                        {
                            _Amplitude_Sign.Add(0);


                        }




                        // High_Wave is 1 when more than 80% of the last 12 values were above 70,
                        // and Low_Wave is -1 when more than 80% were below 70. Both cannot be set
                        // at once, so each sum is -1, 0 or 1.
                        _High_Wave.Add(_High_Mean[_High_Mean.Count - 1] > 0.8 ? 1 : 0);

                        _Low_Wave.Add(_Low_Mean[_Low_Mean.Count - 1] > 0.8 ? -1 : 0);

                        _Low_High_Wave_Temp.Add(_High_Wave[_High_Wave.Count - 1] + _Low_Wave[_Low_Wave.Count - 1]);

                        // Every 30 sums, the most frequent value becomes the new lowHighWave. With
                        // only three possible values among 30 entries, some value repeats, so the
                        // query always finds a group; on equal counts the value that appeared
                        // first wins because the ordering is stable.
                        if (_Low_High_Wave_Temp.Count >= 30)
                        {



                            var y = _Low_High_Wave_Temp
                              .GroupBy(n => n)
                              .Where(g => g.Count() > 1)
                              .OrderByDescending(g => g.Count()).Select(g => new { Number = g.Key, Count = g.Count() }).First();



                            lowHighWave = y.Number;


                            _Low_High_Wave.Add(lowHighWave);



                            _Low_High_Wave_Temp.Clear();


                        }
                        else
                        {


                            _Low_High_Wave.Add(lowHighWave);

                        }


                        #endregion



                        #region 构建睡眠慢脑电门槛值


                        // Picks the index of the largest energy share (0 for label 1, 1 for label
                        // 0, 2 for label -1); the strict comparison keeps the earliest index on
                        // ties, and all-zero shares give 0.
                        double maxS = 0;


                        int can = 0;


                        for (i = 0; i < _Energy_Percentage.Count; i++)
                        {


                            if (_Energy_Percentage[i] > maxS)
                            {
                                maxS = _Energy_Percentage[i];

                                can = i;

                            }
                        }




                        // Higher overall energy moves the bands up: a dominant label -1 gives deep
                        // up to 30 and shallow up to 50, label 0 gives 40 and 60, and label 1
                        // gives 50 and 70.
                        switch (can)
                        {
                            case 2:




                                _Sleep_Deep_1 = 0;

                                _Sleep_Deep_2 = 30;



                                _Sleep_Shallow_1 = 30;

                                _Sleep_Shallow_2 = 50;



                                _Sleep_Sober_Awaken_1 = 50;

                                _Sleep_Sober_Awaken_2 = 100;




                                break;


                            case 1:



                                _Sleep_Deep_1 = 0;

                                _Sleep_Deep_2 = 40;



                                _Sleep_Shallow_1 = 40;

                                _Sleep_Shallow_2 = 60;



                                _Sleep_Sober_Awaken_1 = 60;

                                _Sleep_Sober_Awaken_2 = 100;

                                break;


                            case 0:



                                _Sleep_Deep_1 = 0;

                                _Sleep_Deep_2 = 50;



                                _Sleep_Shallow_1 = 50;

                                _Sleep_Shallow_2 = 70;



                                _Sleep_Sober_Awaken_1 = 70;

                                _Sleep_Sober_Awaken_2 = 100;

                                break;

                        }


                        #endregion




                        double douBM1 = 0;
                        double douBM2 = 0;
                        double douBM3 = 0;
                        double douBM4 = 0;
                        double douBM5 = 0;


                        int numBM1 = 0;
                        int numBM2 = 0;
                        int numBM3 = 0;
                        int numBM4 = 0;
                        int numBM5 = 0;


                        int _Body_Movement10S = 1;

                        int _Body_Unrest = 1;

                        #region 体动算法
                        // The 50 records are read as 10 consecutive groups of 5, with group i
                        // using indices i*5 to i*5+4. For each group and each channel BM1 to BM5,
                        // the code counts the positive values and keeps their maximum.
                        for (i = 0; i < 10; i++)
                        {
                            douBM1 = 0; douBM2 = 0; douBM3 = 0; douBM4 = 0; douBM5 = 0;
                            numBM1 = 0; numBM2 = 0; numBM3 = 0; numBM4 = 0; numBM5 = 0;
                            _Body_Movement10S = 1;
                            for (b = 0; b < 5; b++)
                            {
                                if (_lst_bm[i * 5 + b].BM1 > 0)
                                {
                                    numBM1++;

                                    if (douBM1 < _lst_bm[i * 5 + b].BM1)
                                    {
                                        douBM1 = _lst_bm[i * 5 + b].BM1;

                                    }


                                }

                                if (_lst_bm[i * 5 + b].BM2 > 0)
                                {
                                    numBM2++;

                                    if (douBM2 < _lst_bm[i * 5 + b].BM2)
                                    {
                                        douBM2 = _lst_bm[i * 5 + b].BM2;

                                    }


                                }

                                if (_lst_bm[i * 5 + b].BM3 > 0)
                                {
                                    numBM3++;

                                    if (douBM3 < _lst_bm[i * 5 + b].BM3)
                                    {
                                        douBM3 = _lst_bm[i * 5 + b].BM3;

                                    }


                                }

                                if (_lst_bm[i * 5 + b].BM4 > 0)
                                {
                                    numBM4++;

                                    if (douBM4 < _lst_bm[i * 5 + b].BM4)
                                    {
                                        douBM4 = _lst_bm[i * 5 + b].BM4;

                                    }


                                }

                                if (_lst_bm[i * 5 + b].BM5 > 0)
                                {
                                    numBM5++;

                                    if (douBM5 < _lst_bm[i * 5 + b].BM5)
                                    {
                                        douBM5 = _lst_bm[i * 5 + b].BM5;

                                    }


                                }




                            }

                            #region  判断
                            // Later tests overwrite earlier ones, so the highest satisfied level
                            // wins. A group with a BM2 maximum of 5 and BM5 values 10, 0, 80, 0, 0
                            // reaches level 5, because the BM5 maximum is at least 70.
                            if (douBM2 > 0)
                            {
                                _Body_Movement10S = 2;


                            }


                            if (numBM3 >= 2)
                            {
                                _Body_Movement10S = 3;


                            }


                            if ((douBM4 > 50) || (douBM5 > 30))
                            {
                                _Body_Movement10S = 4;


                            }


                            if ((douBM5 >= 70) || (numBM5 >= 3))
                            {
                                _Body_Movement10S = 5;


                            }
                            #endregion
                            dataMoveBI.Add(_Body_Movement10S);


                        }
                        #endregion 体动

                        #region 体动指数

                        // Turns the ten group levels into one unrest index from 1 to 5; PlusMode
                        // needs fewer groups per level than StandardMode, and for any other _Mode
                        // the index stays 1. In PlusMode, levels [1,2,2,2,3,1,1,5,1,1] have three
                        // 2s (more than 2) but only one 5 (not more than 1), giving 2.
                        switch (_Mode)
                        {

                            case (int)Mode.PlusMode:

                                if (dataMoveBI.Count(s => s == 1) > 0)
                                {
                                    _Body_Unrest = 1;



                                }


                                if (dataMoveBI.Count(s => s == 2) > 2)
                                {
                                    _Body_Unrest = 2;


                                }


                                if (dataMoveBI.Count(s => s == 3) > 2)
                                {
                                    _Body_Unrest = 3;


                                }


                                if (dataMoveBI.Count(s => s == 4) > 2)
                                {
                                    _Body_Unrest = 4;


                                }

                                if (dataMoveBI.Count(s => s == 5) > 1)
                                {
                                    _Body_Unrest = 5;


                                }

                                break;

                            case (int)Mode.StandardMode:

                                if (dataMoveBI.Count(s => s == 1) > 0)
                                {
                                    _Body_Unrest = 1;



                                }


                                if (dataMoveBI.Count(s => s == 2) > 5)
                                {
                                    _Body_Unrest = 2;


                                }


                                if (dataMoveBI.Count(s => s == 3) > 5)
                                {
                                    _Body_Unrest = 3;


                                }


                                if (dataMoveBI.Count(s => s == 4) > 5)
                                {
                                    _Body_Unrest = 4;


                                }

                                if (dataMoveBI.Count(s => s == 5) > 3)
                                {
                                    _Body_Unrest = 5;


                                }

                                break;


                        }



                        // Cleared so the next pass starts with ten fresh levels.
                        dataMoveBI.Clear();


                        // One unrest index per sample; the 10M list feeds the next stage decision
                        // and is cleared with it.
                        _Body_Movement.Add(_Body_Unrest);

                        _Body_Movement_10M.Add(_Body_Unrest);
                        #endregion 体动指数


                        #region 分期


                        // A stage is decided once 30 values have gathered since the last decision;
                        // in between, the previous stage is repeated, so _Sleep_Stages grows by
                        // one per sample. sleep stays 0 for a _Mode matching neither case.
                        int sleep = 0;

                        if (_lst_Sleep_Data.Count >= 30)
                        {
                            //深睡
                            switch (_Mode)
                            {


                                case (int)Mode.PlusMode:


                                    // Mean in the deep band starts at 0; enough high unrest
                                    // indices among the last 30 raise the result to 1 or 3.
                                    if (_Sleep_Deep_1 <= _lst_Sleep_Data.Average() && _lst_Sleep_Data.Average() <= _Sleep_Deep_2)
                                    {
                                        sleep = 0;



                                        // Three indices of 3 or more give 1; two of 4 or more give
                                        // 3, and this second test comes last, so it wins.
                                        if (_Body_Movement_10M.Count(s => s >= 3) >= 3)
                                        {

                                            sleep = 1;


                                        }

                                        if (_Body_Movement_10M.Count(s => s >= 4) >= 2)
                                        {

                                            sleep = 3;


                                        }


                                    }
                                    else if (_Sleep_Shallow_1 < _lst_Sleep_Data.Average() && _lst_Sleep_Data.Average() <= _Sleep_Shallow_2)
                                    {
                                        // A mean above _Sleep_Shallow_1 up to _Sleep_Shallow_2
                                        // starts at 1; either movement test gives 3.
                                        sleep = 1;



                                        if (_Body_Movement_10M.Count(s => s >= 3) >= 4)
                                        {


                                            sleep = 3;


                                        }


                                        if (_Body_Movement_10M.Count(s => s >= 4) >= 2)
                                        {

                                            sleep = 3;


                                        }



                                    }
                                    else
                                    {

                                        // A mean outside both bands (above _Sleep_Shallow_2, or
                                        // below _Sleep_Deep_1) gives 2 unless movement is heavy
                                        // enough for 3.
                                        if (_Body_Movement_10M.Count(s => s >= 4) >= 2 || _Body_Movement_10M.Count(s => s >= 3) >= 4)
                                        {
                                            sleep = 3;


                                        }
                                        else
                                        {
                                            sleep = 2;

                                        }

                                    }




                                    break;




                                case (int)Mode.StandardMode:


                                    // Same bands with stricter movement counts: four indices of 4
                                    // or more move 0 to 1, and three of 5 give 3.
                                    if (_Sleep_Deep_1 <= _lst_Sleep_Data.Average() && _lst_Sleep_Data.Average() <= _Sleep_Deep_2)
                                    {
                                        sleep = 0;



                                        if (_Body_Movement_10M.Count(s => s >= 4) >= 4)
                                        {

                                            sleep = 1;


                                        }

                                        if (_Body_Movement_10M.Count(s => s >= 5) >= 3)
                                        {

                                            sleep = 3;


                                        }


                                    }
                                    else if (_Sleep_Shallow_1 < _lst_Sleep_Data.Average() && _lst_Sleep_Data.Average() <= _Sleep_Shallow_2)
                                    {

                                        sleep = 1;


                                        // Six indices of 4 or more move 1 to 2; three of 5 give 3,
                                        // checked last.
                                        if (_Body_Movement_10M.Count(s => s >= 4) >= 6)
                                        {


                                            sleep = 2;


                                        }


                                        if (_Body_Movement_10M.Count(s => s >= 5) >= 3)
                                        {

                                            sleep = 3;


                                        }

                                    }
                                    else
                                    {

                                        // A result of 3 needs three indices of 5, or eight of 4 or
                                        // more; otherwise the result is 2.
                                        sleep = 2;

                                        if (_Body_Movement_10M.Count(s => s >= 5) >= 3 || _Body_Movement_10M.Count(s => s >= 4) >= 8)
                                        {

                                            sleep = 3;


                                        }
                                        else
                                        {

                                            sleep = 2;


                                        }

                                    }




                                    break;












                            }



                            // Smoothing against the previous stage: a non-3 result may rise by at
                            // most one step, and a drop of more than one becomes one step down, or
                            // down to 1 when coming from 3. Previous 0 with raw 2 gives 1;
                            // previous 3 with raw 0 gives 1.
                            if (sleep != 3)
                            {

                                if ((sleep - _Sleep_Stages[_Sleep_Stages.Count - 1]) > 1)
                                {

                                    sleep = _Sleep_Stages[_Sleep_Stages.Count - 1] + 1;
                                }
                                else if ((_Sleep_Stages[_Sleep_Stages.Count - 1] - sleep) > 1)
                                {

                                    if (_Sleep_Stages[_Sleep_Stages.Count - 1] == 3)
                                    {
                                        sleep = _Sleep_Stages[_Sleep_Stages.Count - 1] - 2;

                                    }
                                    else
                                    {

                                        sleep = _Sleep_Stages[_Sleep_Stages.Count - 1] - 1;


                                    }



                                }




                            }




                            // Coming from 3, a raw 2 also becomes 1, so after a 3 the next stage
                            // is always 1 or 3.
                            if (_Sleep_Stages[_Sleep_Stages.Count - 1] == 3 && sleep == 2)
                            {

                                sleep = 1;

                            }







                            _Sleep_Stages.Add(sleep);




                            // Both buffers restart, so the next stage uses a fresh 30 values and
                            // their unrest indices.
                            _lst_Sleep_Data.RemoveRange(0, _lst_Sleep_Data.Count);

                            _Body_Movement_10M.Clear();




                        }
                        else
                        {
                            // Fewer than 30 values since the last decision: repeat the last stage.
                            _Sleep_Stages.Add(_Sleep_Stages[_Sleep_Stages.Count - 1]);



                        }






                        #endregion



                        // Every list read here got an entry earlier in this pass, so each last
                        // element belongs to the current sample.
                        sleepParameter.IsChange = false;
                        sleepParameter.Amplitude_Sign = _Amplitude_Sign[_Amplitude_Sign.Count - 1];
                        sleepParameter.Change_Rate_1 = _Change_Rate_1[_Change_Rate_1.Count - 1];
                        sleepParameter.Change_Rate_2 = _Change_Rate_2[_Change_Rate_2.Count - 1];

                        sleepParameter.Low_High_Wave = _Low_High_Wave[_Low_High_Wave.Count - 1];
                        sleepParameter.High_Wave = _High_Wave[_High_Wave.Count - 1];
                        sleepParameter.Low_Wave = _Low_Wave[_Low_Wave.Count - 1];

                        sleepParameter.Energy = _Energy[_Energy.Count - 1];
                        sleepParameter.Awaken = _Awaken[_Awaken.Count - 1];
                        sleepParameter.Be_Lost = _Be_Lost[_Be_Lost.Count - 1];
                        sleepParameter.Energy_Percentage = _Energy_Percentage.ToArray();

                        sleepParameter.Sleep_Stages = _Sleep_Stages[_Sleep_Stages.Count - 1];


                        sleepParameter.Body_Movement = _Body_Movement[_Body_Movement.Count - 1];




                        // Raised on the worker thread; a handler exception lands in the catch of
                        // this pass.
                        Sleep_Change_Event?.Invoke(sleepParameter);


                    }



                }
                catch (Exception ex)
                {


                }



            }
        }




        /// <summary>
        /// Classifies a sequence of movement levels as 2 or 3: it takes the most frequent repeated
        /// level, then returns 3 when two equal neighbouring levels of 2 to 5 are found, and 2
        /// otherwise. For [1,2,2,1], 1 and 2 both occur twice and 1 comes first; 2/60 rounds to
        /// 0.03, so the else branch runs, level 2 is present, and the pair at positions 1 and 2
        /// gives 3.
        /// </summary>
        private int CalculationBM(List<int> vBM)
        {


            int ta = 0;
            int i = 0;

            bool x = false;
            bool y = false;
            bool z = false;
            bool h = false;
            bool j = false;

            // Groups with more than one member, largest first; ties keep first-appearance order.
            var v = vBM
                      .GroupBy(n => n)
                      .Where(g => g.Count() > 1)
                      .OrderByDescending(g => g.Count()).Select(g => new { Number = g.Key, Count = g.Count() }).First();


            int NUm = v.Number;
            double linght = v.Count;



            // True only when level 1 is the mode and occurs more than 120 times: 121/60 rounds to
            // 2.02, while 120/60 gives 2.00.
            if (Math.Round(linght / 60, 2) > 2 && NUm == 1)
            {


                // Any level 2 to 5 alongside such a run of 1s gives 3 at once.
                if (vBM.Count(s => s == 2) > 0 || vBM.Count(s => s == 3) > 0 || vBM.Count(s => s == 4) > 0 || vBM.Count(s => s == 5) > 0)
                {

                    ta = 3;




                }
                else
                {

                    // Reached only when no level 2 to 5 occurs, so no pair matches and ta ends at
                    // 2.
                    i = 0;
                    while (i < vBM.Count - 1)
                    {

                        if (vBM[i] == 2 && vBM[i + 1] == 2 && x == false)
                        {
                            ta = 3;
                            break;
                        }

                        if (vBM[i] == 3 && vBM[i + 1] == 3 && y == false)
                        {
                            ta = 3;
                            break;
                        }


                        if (vBM[i] == 4 && vBM[i + 1] == 4 && z == false)
                        {
                            ta = 3;
                            break;
                        }

                        if (vBM[i] == 5 && vBM[i + 1] == 5 && h == false)
                        {
                            ta = 3;
                            break;
                        }

                        i++;
                    }



                    if (ta == 0)
                    {

                        ta = 2;


                    }

                }





            }
            else
            {

                // Otherwise any level 2 to 5 sends the sequence through the neighbour-pair scan;
                // with none present, the result is 2.
                if (vBM.Count(s => s == 2) > 0 || vBM.Count(s => s == 3) > 0 || vBM.Count(s => s == 4) > 0 || vBM.Count(s => s == 5) > 0)
                {
                    i = 0;
                    // Stops at the first adjacent equal pair of 2, 3, 4 or 5: [2,3,2] has no pair
                    // and yields 2, while [1,4,4] yields 3.
                    while (i < vBM.Count - 1)
                    {

                        if (vBM[i] == 2 && vBM[i + 1] == 2 && x == false)
                        {
                            ta = 3;
                            break;
                        }

                        if (vBM[i] == 3 && vBM[i + 1] == 3 && y == false)
                        {
                            ta = 3;
                            break;
                        }


                        if (vBM[i] == 4 && vBM[i + 1] == 4 && z == false)
                        {
                            ta = 3;
                            break;
                        }

                        if (vBM[i] == 5 && vBM[i + 1] == 5 && h == false)
                        {
                            ta = 3;
                            break;
                        }

                        i++;
                    }





                    if (ta == 0)
                    {

                        ta = 2;


                    }


                }
                else
                {

                    ta = 2;

                }



            }









            return ta;
        }





        #endregion

    }
}
