/*
 * Holds plain data classes, SleepParameter, SleepData with its list of BM values, and
 * BM_Parameter, along with SleepContent, whose Start raises SleepChange_Event once when a handler
 * is attached. Its constructor runs Init, which does nothing, so no setup happens before Start.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Dynamic;

namespace Sleep
{
    //抛出结果
    public class SleepParameter
    {
        //数据是否可用
        public bool IsChange { get; set; }
        //脑电波
        public double Amplitude_Sign { get; set; }  //幅度符号 幅度强度符号
        public double Change_Rate_1 { get; set; }   //变化速率_1
        public double Change_Rate_2 { get; set; }   //变化速率_2
        public int High_Wave { get; set; }  //高波
        public int Low_Wave { get; set; }   //低波
        public int Low_High_Wave { get; set; }  //较低较高波
        public int Awaken { get; set; } //清醒度
        public int Be_Lost { get; set; }    //缺失状态
        //能量分布 (frequency patterns)
        public int Energy { get; set; }   //强度
            //能量分布占比
        public double[] Energy_Percentage { get; set; }  //比例
        //睡眠阶段 (sleep stages)
        public int Sleep_Stages { get; set; } //睡眠阶段
        //体动 (body movement)
        public int Body_Movement { get; set; }  //体动
    }
    internal class SleepContent
    {
        internal SleepContent() {
            Init();
        }
        void Init() {

        }
        internal void Start() {
            Sleep_Changer();
        }
        private void Sleep_Changer()
        {
            // The null check skips raising the event when nothing is subscribed, since invoking a
            // null delegate would throw NullReferenceException.
            if (SleepChange_Event != null) SleepChange_Event();
        }
        internal event Sleep_Change_Handle SleepChange_Event;
    }

    //睡眠数据
    public class SleepData {
        public double data { get; set; }
        /// <summary>
        /// This property has no initializer, so bm stays null until it is assigned.
        /// </summary>
        public List<BM> bm { get; set; }      
    }
    public class BM
    {
        public double BM1 { get; set; }
        public double BM2 { get; set; }
        public double BM3 { get; set; }
        public double BM4 { get; set; }
        public double BM5 { get; set; }       
    }
    public class BM_Parameter
    {
        public int Parameter { get; set; }
    }
}
