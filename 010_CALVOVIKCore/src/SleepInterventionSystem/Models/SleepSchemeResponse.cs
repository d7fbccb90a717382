/*
 * A sleep-scheme response holding a list of AudioPlan entries together with a code, a message, a
 * list of scheme messages and an integer time.
 */
using HC.XamPlugin.Solution;
using System.Collections.Generic;

namespace SleepInterventionSystem.Models
{
    /// <summary>
    /// 代表睡眠方案的响应
    /// </summary>
    public class SleepSchemeResponse
    {
        
        /// <summary>
        /// 睡眠方案的集合
        /// </summary>
        public List<AudioPlan> scheme { get; set; }

        public int code { get; set; }
        public List<string> scheme_msg { get; set; }
        public int time { get; set; }

        public string msg { get; set; }



    }
}
