/*
 * Turns a stream of InputParameter samples into labelled state levels on one Output_State object,
 * and raises State_Event with that object after each processed sample. AddData queues samples
 * under a lock. Start can reload the static label tables from a JSON dictionary for one language,
 * then launches a worker thread; on each pass the worker takes the oldest queued sample, appends
 * it to the history lists and refills the shared _return. Per-sample levels are looked up
 * directly. Aggregate states are recomputed only when a history count reaches a multiple of the
 * 6-, 18- or 60-sample windows, so most aggregate fields keep their last values between those
 * points. Full analysis begins only after an adaptability level above zero has been seen and more
 * than 18 samples are held; Dispose stops the loop and clears most histories.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;
using System.Threading;

namespace BRARENEX.Bracelet.State
{
    /// <summary>
    /// 状态场景 V1.0.7
    /// </summary>
    /// 
    #region 变更记录
    //2020-01-09 V1.0.7 无状态数据传值-1
    //2020-01-06 V1.0.6 当前做题为NULL，则按照0判断
    #endregion
    public class StateAssessment : StateParameter
    {
        #region 变量

        /// <summary>
        /// Worker thread that runs Bracelet_State_CalculationData; Start replaces it on every call.
        /// </summary>
        private Thread threadState;

        //判断线程是否执行
        private bool IsDo = false;
        //返回数据集
        private Output_State _return = new Output_State();
        //用户信息
        private UserInfo _userInfo = new UserInfo();

        /// <summary>
        /// JSON array of DictionaryContent rows passed to the constructor. When it is non-empty,
        /// Start replaces the built-in label tables with the rows that match _language, sorted into
        /// tables by their group number.
        /// </summary>
        private string _dictionary = "";
        //职场词汇表
        private List<DictionaryContent> _lst_dictionaryContents = new List<DictionaryContent>();


        //语言版本
        private string _language = "";

        /// <summary>
        /// Connective fragments for the spoken summary, keyed by serial number. Entry 0 holds six
        /// '*'-separated fragments (indices 0 to 5) that the summary builder puts between parts.
        /// Entry 1 holds the two replies used when a sample's HR entries are all -1 (fragment 0) or
        /// all 0 (fragment 1). The '|' separates one variant per user Mode. Because the field is
        /// static, a reload in Start changes it for every instance.
        /// </summary>
        private static Dictionary<int, string> Conjunctions_Level = new Dictionary<int, string>() {
            { 0,"之前一分钟*出现*且*当前*出现*伴随|之前一分钟*出现*且*当前*出现*伴随" },
            { 1,"连接断开*数据异常|连接断开*数据异常"}
        };
        //语义连接词
        private List<DictionaryContent> lst_Conjunctions = new List<DictionaryContent>();

        //输入数据综合
        private List<InputParameter> _lst_InputParameters = new List<InputParameter>();
        //输入数据综合(临时)
        private List<InputParameter> _lst_InputParameters_Temp = new List<InputParameter>();

        //适应性状态
        //是否为首次有适应性的状态
        private bool Is_First_ShiYing_State = false;

        /// <summary>
        /// Every label table below uses the same layout: split on '|' and take index Mode - 1 to
        /// get the variant for user Mode 1 or 2, then split that on '*' to get the displayed label
        /// (index 0) and the summary phrase (index 1). An entry of *|* yields empty strings, which
        /// the summary builder treats as an absent state (-100). Keys are the integer levels, here
        /// ShiYingLevel 0 to 3, and a lookup needs the level to be a key that is present.
        /// </summary>
        private static Dictionary<int, string> ShiYing_Level = new Dictionary<int, string>() {
            { 0,"*|*" },
            { 1,"适应性低*适应性低|适应性低*适应性低"},
            { 2,"适应性中*适应性中|适应性中*适应性中"},
            { 3,"适应性高*适应性高|适应性高*适应性高"}
        };

        /// <summary>
        /// The built-in table has keys only for levels 0 and 3, so the lookup needs the sample's
        /// JijiLevel to be one of the keys present after any dictionary reload.
        /// </summary>
        private static Dictionary<int, string> Jiji_Level = new Dictionary<int, string>() {
            { 0,"*|*" },
            { 3,"思考*处于思考状态|思考*处于思考状态"}
        };

        /// <summary>
        /// ZuKangLevel 0 to 3. Levels 0 and 1 carry empty labels, so only levels 2 and 3 produce
        /// text or reach the summary.
        /// </summary>
        private static Dictionary<int, string> ZuKang_Level = new Dictionary<int, string>() {
            { 0,"*|*" },
            { 1,"*|*"},
            { 2,"内心无奈*内心无奈|不太顺心*不太顺心"},
            { 3,"内心抵触*内心抵触|内心反感*内心反感"}
        };

        /// <summary>
        /// Keyed by JinZhangLevel values 0, 2 and 3 only.
        /// </summary>
        private static Dictionary<int, string> JinZhang_Level = new Dictionary<int, string>() {
            { 0,"情绪没有波动*情绪没有波动|情绪没有波动*情绪没有波动" },
            { 2,"情绪波动一般*情绪波动一般|情绪波动一般*情绪波动一般"},
            { 3,"情绪波动较大*情绪波动较大|情绪波动较大*情绪波动较大"}
        };

        //Energy_State

        private static Dictionary<string, string> HRV_Energy_Level = new Dictionary<string, string>() {
            { "33","能量高，兴奋*能量高，兴奋|能量高，兴奋*能量高，兴奋" },
            { "32","能量中，兴奋*能量中，兴奋|能量中，兴奋*能量中，兴奋"},
            { "31","能量低，兴奋*能量低，兴奋|能量低，兴奋*能量低，兴奋"},
            { "23","能量高，平衡*能量高，平衡|能量高，平衡*能量高，平衡" },
            { "22","能量中，平衡*能量中，平衡|能量中，平衡*能量中，平衡"},
            { "21","能量低，平衡*能量低，平衡|能量低，平衡*能量低，平衡"},
            { "13","能量高，低迷*能量高，低迷|能量高，低迷*能量高，低迷" },
            { "12","能量中，低迷*能量中，低迷|能量中，低迷*能量中，低迷"},
            { "11","能量低，低迷*能量低，低迷|能量低，低迷*能量低，低迷"}
        };

        /// <summary>
        /// 采集数据集合-心率能力综合
        /// </summary>
        private List<double> _lst_Hand_Energy_Percentage = new List<double>();

        /// <summary>
        /// Indexed by the result of Hand_Movements, which is 1 to 6. Key 0 has an empty label, and
        /// that method never returns 0.
        /// </summary>
        private static Dictionary<int, string> Hand_BM_Level = new Dictionary<int, string>() {
            { 0,"*|*" },
            { 1,"安静无动作*安静无动作|安静无动作*安静无动作"},
            { 2,"间歇性中等动作*间歇性中等动作|间歇性中等动作*间歇性中等动作"},
            { 3,"间歇性大动作*间歇性大动作|间歇性大动作*间歇性大动作"},
            { 4,"连续中等动作*连续中等动作|连续中等动作*连续中等动作"},
            { 5,"连续大动作*连续大动作|连续大动作*连续大动作"},
            { 6,"偶发动作*偶发动作|偶发动作*偶发动作"}
        };

        //任务状态
        //采集数据集合-BM

        private List<BM> _lst_Hand_BM = new List<BM>();
        /// <summary>
        /// Reduced movement values carried across samples. Each sample adds two of every five
        /// BM_New values. Each batch of 120 collected values is classified by Hand_Movements, and
        /// any values left over stay for the next round.
        /// </summary>
        private List<double> _lst_Hand_BM_New = new List<double>();

        private List<int> _lst_Body_Movement_Temp = new List<int>();

        /// <summary>
        /// 采集状态数据集合-变化率
        /// </summary>
        private List<int> _lst_Rate_Of_Change_State_Level = new List<int>();

        /// <summary>
        /// 采集状态数据集合-变化率（长）
        /// </summary>
        private List<int> _lst_Rate_Of_Change_State_Level_Long = new List<int>();

        /// <summary>
        /// 采集状态数据集合-睡眠视觉疲劳
        /// </summary>
        private List<int> _lst_Sleep_Visual_Fatigue_State = new List<int>();

        /// <summary>
        /// 采集状态数据集合-睡眠脑力疲劳
        /// </summary>
        private List<int> _lst_Sleep_Mental_Fatigue_State = new List<int>();

        /// <summary>
        /// VisualFatigue levels -1, 0 and 1; only level 1 gives text. A null VisualFatigue is read
        /// as 0 before the lookup.
        /// </summary>
        private static Dictionary<int, string> VisualFatigue_Level = new Dictionary<int, string>() {
            { 0,"*|*" },
            { -1,"*|*"},
            { 1,"视觉疲劳*视觉疲劳|视觉疲劳*视觉疲劳"}
        };

        /// <summary>
        /// MentalFatigue levels -1, 0 and 1, read the same way as the visual table. The value 1 is
        /// also the one counted in the fatigue windows.
        /// </summary>
        private static Dictionary<int, string> MentalFatigue_Level = new Dictionary<int, string>() {
            { 0,"*|*" },
            { -1,"*|*"},
            { 1,"脑力疲劳*脑力疲劳|脑力疲劳*脑力疲劳"}
        };

        /// <summary>
        /// The key is a sum: the latest ShiYing level (0 to 3) plus the X digit (1 to 3) and Y
        /// digit (1 to 3) of the dominant energy pair. When heavy mental fatigue overrides the sum,
        /// the key is 0, 1 or 2 instead. Keys 0 to 9 therefore cover every possible outcome.
        /// </summary>
        private static Dictionary<int, string> Energy_Energy_Level = new Dictionary<int, string>() {
            { 0,"精力不足，大脑能量低*精力不足，大脑能量低|精力不足，大脑能量低*精力不足，大脑能量低"},
            { 1,"精力不足，大脑能量低*精力不足，大脑能量低|精力不足，大脑能量低*精力不足，大脑能量低"},
            { 2,"精力不足，大脑能量低*精力不足，大脑能量低|精力不足，大脑能量低*精力不足，大脑能量低"},
            { 3,"精力不足，大脑能量低*精力不足，大脑能量低|精力不足，大脑能量低*精力不足，大脑能量低"},
            { 4,"精力不足，大脑能量低*精力不足，大脑能量低|精力不足，大脑能量低*精力不足，大脑能量低"},
            { 5,"精力一般，大脑能量中等*精力一般，大脑能量中等|精力一般，大脑能量中等*精力一般，大脑能量中等"},
            { 6,"精力一般，大脑能量高*精力一般，大脑能量高|精力一般，大脑能量高*精力一般，大脑能量高"},
            { 7,"精力充沛，大脑能量中等*精力充沛，大脑能量中等|精力充沛，大脑能量中等*精力充沛，大脑能量中等"},
            { 8,"精力充沛，大脑能量高*精力充沛，大脑能量高|精力充沛，大脑能量高*精力充沛，大脑能量高"},
            { 9,"精力充沛，大脑能量高*精力充沛，大脑能量高|精力充沛，大脑能量高*精力充沛，大脑能量高"}
        };

        /// <summary>
        /// Level 1 means the pair jumped from "33" to "11" between consecutive samples, and level 4
        /// is the reverse jump. Levels 2 and 3 mean the dominant pair's digit sum fell or rose by
        /// at least 3 between two consecutive six-sample windows. Level 0 covers everything else.
        /// </summary>
        private static Dictionary<int, string> Rate_Of_Change_2_Level = new Dictionary<int, string>() {
            { 0,"状态维持不变*状态维持不变|精力维持*精力维持" },
            { 1,"刚刚一下子放松了*明显放松了|明显松懈*明显松懈"},
            { 2,"身心逐渐松弛*有点松弛了|有点松懈*有点松懈"},
            { 3,"精神逐渐振作*精神逐渐振作|精神逐渐振作*精神逐渐振作"},
            { 4,"刚才振作精神*精神振作了|精神振作*精神振作"}
        };

        /// <summary>
        /// Levels 0 to 3. The level is derived from the ShiYing level, the latest X + Y sum and
        /// whether this sample's VisualFatigue is 1.
        /// </summary>
        private static Dictionary<int, string> VisualFatigue_Feel_Level = new Dictionary<int, string>() {
            { 0,"无视觉疲劳感*无视觉疲劳感|无视觉疲劳感*无视觉疲劳感" },
            { 1,"眼睛有点酸*眼睛有点酸|眼睛有点酸*眼睛有点酸"},
            { 2,"视觉疲劳倾向*视觉疲劳倾向|视觉疲劳倾向*视觉疲劳倾向"},
            { 3,"视觉疲劳感*视觉疲劳感|视觉疲劳感*视觉疲劳感"}
        };

        /// <summary>
        /// Levels 0 to 3, derived by the same rules as the visual table but driven by
        /// MentalFatigue.
        /// </summary>
        private static Dictionary<int, string> MentalFatigue_Feel_Level = new Dictionary<int, string>() {
            { 0,"无脑力疲劳感*无脑力疲劳感|无脑力疲劳感*无脑力疲劳感" },
            { 1,"脑力疲劳倾向*脑力疲劳倾向|脑力疲劳倾向*脑力疲劳倾向"},
            { 2,"脑力疲劳感*脑力疲劳感|脑力疲劳感*脑力疲劳感"},
            { 3,"明显脑力疲劳感*明显脑力疲劳感|明显脑力疲劳感*明显脑力疲劳感"}
        };

        /// <summary>
        /// Levels 0 to 3. The level is the largest one reached across the shifted six-sample
        /// windows that the Fatigue_State_2 block examines.
        /// </summary>
        private static Dictionary<int, string> Fatigue_2_Level = new Dictionary<int, string>() {
            { 0,"无疲劳状态*无疲劳|无疲劳状态*无疲劳" },
            { 1,"疲劳指数低*疲劳指数低|疲劳指数低*疲劳指数低"},
            { 2,"疲劳指数中等*疲劳指数中|疲劳指数中等*疲劳指数中"},
            { 3,"疲劳指数高*疲劳指数高|疲劳指数高*疲劳指数高"}
        };

        /// <summary>
        /// CognitiveStress -1 to 2. Levels -1 and 0 have empty labels, so the summary treats them
        /// as absent.
        /// </summary>
        private static Dictionary<int, string> CognitiveStress_Level = new Dictionary<int, string>() {
            { -1,"*|*" },
            { 0,"*|*" },
            { 1,"脑力活动*在动脑筋|脑力活动*在动脑筋"},
            { 2,"脑力压力*伤脑筋|脑力压力*伤脑筋"}
        };

        /// <summary>
        /// EmotionalStress -1 to 2. As with CognitiveStress, only levels 1 and 2 produce text.
        /// </summary>
        private static Dictionary<int, string> EmotionalStress_Level = new Dictionary<int, string>() {
            { -1,"*|*" },
            { 0,"*|*" },
            { 1,"情感应对*有所感受|情感应对*有所感受"},
            { 2,"情感激发*强烈感受|情感激发*强烈感受"}
        };

        /// <summary>
        /// Level 1 when at least four of six consecutive recent Anxiety values are 1 or more. Level
        /// 2 when the run counter over the eleven newest samples reaches four.
        /// </summary>
        private static Dictionary<int, string> Anxiety_Emotion_Level = new Dictionary<int, string>() {
            { 0,"*|*" },
            { 1,"紧张情绪*紧张情绪|紧张情绪*情绪紧张"},
            { 2,"紧张状态*紧张状态|紧张状态*紧张状态"}
        };

        /// <summary>
        /// Depression counterpart of the anxiety table. Level 2 additionally needs
        /// Energy_Energy_State_Level of 4 or less.
        /// </summary>
        private static Dictionary<int, string> Depression_Emotion_Level = new Dictionary<int, string>() {
            { 0,"*|*" },
            { 1,"情绪低落*情绪低落|情绪低落*情绪低落"},
            { 2,"出现睡意*出现睡意|昏昏欲睡*昏昏欲睡"}
        };

        /// <summary>
        /// Level 3 (no anxiety) or 2 when both CognitiveStress &gt;= 1 and JijiLevel 3 occur in the
        /// window. Level 1 when the energy sum is at least 5 and nothing is active. Level 0
        /// otherwise.
        /// </summary>
        private static Dictionary<int, string> Focused_Learning_Level = new Dictionary<int, string>() {
            { 0,"适度专注*适度专注|适度专注*适度专注" },
            { 1,"大脑放空*大脑放空|大脑放空*大脑放空"},
            { 2,"极力思考*极力思考|极力思考*极力思考"},
            { 3,"最佳专注状态*当前很专注|当前很专注*当前很专注"}
        };

        /// <summary>
        /// Levels 0 to 5, chosen from the emotional stress, ZuKang maximum, anxiety maximum and
        /// depression seen in the last six samples.
        /// </summary>
        private static Dictionary<int, string> Emotional_Changes_Level = new Dictionary<int, string>() {
            { 0,"稳定正常*情绪稳定|稳定正常*情绪稳定" },
            { 1,"内心平静*比较平静|内心平静*比较平静"},
            { 2,"内心失落*有点失落|内心失落*有点失落"},
            { 3,"不太认同*不太认同|不太认同*不太认同"},
            { 4,"反感情绪*有点反感|反感情绪*有点反感"},
            { 5,"紧张情绪*情绪有点紧张|紧张情绪*情绪有点紧张"}
        };

        /// <summary>
        /// Level 1 only when the fatigue, JijiLevel, CognitiveStress and EmotionalStress conditions
        /// all hold for one six-sample window.
        /// </summary>
        private static Dictionary<int, string> Special_1_Level = new Dictionary<int, string>() {
            { 0,"*|*" },
            { 1,"强打精神*强打精神|强打精神*强打精神"}
        };

        /// <summary>
        /// Level 1 when JijiLevel &gt; 0, CognitiveStress &gt; 0 and Anxiety &gt; 1 occur in that
        /// order inside one 18-sample window.
        /// </summary>
        private static Dictionary<int, string> Special_2_Level = new Dictionary<int, string>() {
            { 0,"*|*" },
            { 1,"任务导致紧张*难以应对|任务导致紧张*难以应对"}
        };

        /// <summary>
        /// Same ordered search as Special_2, but the final step is Depression &gt; 1.
        /// </summary>
        private static Dictionary<int, string> Special_3_Level = new Dictionary<int, string>() {
            { 0,"*|*" },
            { 1,"任务导致无法应对*有些挫败感|任务导致无法应对*有些挫败感"}
        };


        /// <summary>
        /// Computed only for Mode 2. Level 2 when JijiLevel 3 coincides with CognitiveStress &gt;=
        /// 1, level 1 when all six samples are idle with energy above 4.
        /// </summary>
        private static Dictionary<int, string> Distraction_Absorbed_Level = new Dictionary<int, string>() {
            { 0,"正常*正常|正常*正常"},
            { 1,"专心*专心|专心*专心"},
            { 2,"分心*分心|分心*分心"}
        };

        /// <summary>
        /// Computed only for Mode 2. Levels 1 to 4 come from four counted conditions over the last
        /// six samples.
        /// </summary>
        private static Dictionary<int, string> Emotional_Disturbance_Level = new Dictionary<int, string>() {
            { 0,"无*无|无*无"},
            { 1,"平静*平静|内心平静*内心平静"},
            { 2,"抑郁*抑郁|抑郁情绪*抑郁情绪"},
            { 3,"焦虑*焦虑|焦虑情绪*焦虑情绪"},
            { 4,"愤怒*愤怒|愤怒情绪*愤怒情绪"}
        };

        /// <summary>
        /// Computed only for Mode 2. Level 1 when the energy sum exceeds 6 and no disqualifying
        /// signal appears in the last six samples.
        /// </summary>
        private static Dictionary<int, string> Best_Practices_Level = new Dictionary<int, string>() {
            { 0,"*|*" },
            { 1,"最佳状态*最佳状态|最佳操作状态*最佳操作状态"}
        };

        /// <summary>
        /// Both built-in entries are empty, so unless a dictionary reload supplies labels this
        /// state never produces text.
        /// </summary>
        private static Dictionary<int, string> Fatigue_Sober_Level = new Dictionary<int, string>() {
            { 0,"*|*" },
            { 1,"*|*"}
        };


        /// <summary>
        /// Level 1 when any of the last six samples has Neuroticism 1 together with EmotionalStress
        /// 1.
        /// </summary>
        private static Dictionary<int, string> QiFuXinTai_Level = new Dictionary<int, string>() {
            { 0,"*|*" },
            { 1,"起伏心态*起伏心态|起伏心态*起伏心态"}
        };

        /// <summary>
        /// Level 1 when any of the last six samples has AnxietyTrait 1 together with ShiYingLevel
        /// 1.
        /// </summary>
        private static Dictionary<int, string> DiMiZhuangTai_Level = new Dictionary<int, string>() {
            { 0,"*|*" },
            { 1,"低迷状态*低迷状态|低迷状态*低迷状态"}
        };

        /// <summary>
        /// Level 1 when any of the last six samples has TypeD 1 together with Depression 1 or 2.
        /// </summary>
        private static Dictionary<int, string> FuNengLiangZhuangTai_Level = new Dictionary<int, string>() {
            { 0,"*|*" },
            { 1,"负能量状态*负能量状态|负能量状态*负能量状态"}
        };

        /// <summary>
        /// Flow levels -1 to 1; a null Flow is read as 0. Only level 1 has text, and in the summary
        /// it takes precedence over thinking, boredom and cognitive stress.
        /// </summary>
        private static Dictionary<int, string> Flow_Level = new Dictionary<int, string>() {
            { -1,"*|*" },
            { 0,"*|*" },
            { 1,"投入*高度投入|投入*高度投入"}
        };

        /// <summary>
        /// Boredom levels -1 to 1. The summary drops this label when Flow, Jiji or CognitiveStress
        /// is reported.
        /// </summary>
        private static Dictionary<int, string> Boredom_Level = new Dictionary<int, string>() {
            { -1,"*|*" },
            { 0,"*|*" },
            { 1,"发呆*思维空白|发呆*思维空白"}
        };

        /// <summary>
        /// Anxiety levels -1 to 3; a null value is read as 0.
        /// </summary>
        private static Dictionary<int, string> Anxiety_Level = new Dictionary<int, string>() {
            { -1,"*|*" },
            { 0,"*|*" },
            { 1,"有点着急*有点着急|有点着急*有点着急"},
            { 2,"紧张感*紧张感|紧张感*紧张感"},
            { 3,"焦虑感*焦虑感|焦虑感*焦虑感"}
        };

        /// <summary>
        /// Depression levels -1 to 3; a null value is read as 0.
        /// </summary>
        private static Dictionary<int, string> Depression_Level = new Dictionary<int, string>() {
            { -1,"*|*" },
            { 0,"*|*" },
            { 1,"低落感*低落感|低落感*低落感"},
            { 2,"沮丧感*沮丧感|沮丧感*沮丧感"},
            { 3,"低迷感*低迷感|低迷感*低迷感"}
        };

        /// <summary>
        /// 窗口数量X/N分钟总结性语句
        /// </summary>
        private int _Windows_Summary_Num = 6;
        /// <summary>
        /// 窗口数量X/N分钟起始窗口数
        /// </summary>
        private int _Windows_Start_Num = 18;

        /// <summary>
        /// 窗口数量X/N分钟 间隔时间 疲劳感
        /// </summary>
        private int _Windows_Fatigue_Start_Num = 18;

        /// <summary>
        /// 窗口数量 疲劳感（长）
        /// </summary>
        private int _Windows_Fatigue_Start_Num_Long = 60;

        /// <summary>
        /// 窗口数量 睡眠周期
        /// </summary>
        private int _Windows_Sleep_Period_Num = 6;

        /// <summary>
        /// 变化2
        /// </summary>
        private int _Windows_Changing_Trend_Start_Num = 6;

        /// <summary>
        /// 疲劳2
        /// </summary>
        private int _Windows_Fatigue_State_2_Num = 6;

        /// <summary>
        /// Energy_Energy状态（长窗口）
        /// </summary>
        private int _Windows_Energy_Energy_State_Num = 60;

        /// <summary>
        /// Energy_Energy状态（短窗口）
        /// </summary>
        private int _Windows_Energy_Energy_State_Num_Short = 6;

        /// <summary>
        /// 嗜睡程度
        /// </summary>
        private int _Windows_Sleepiness_Num = 18;

        /// <summary>
        /// 紧张度
        /// </summary>
        private int _Windows_Anxiety_Num = 6;

        /// <summary>
        /// 抑郁
        /// </summary>
        private int _Windows_Depression_Num = 6;

        /// <summary>
        /// 集中学习状态
        /// </summary>
        private int _Windows_Focused_Learning_Num = 6;

        /// <summary>
        /// 情绪波动
        /// </summary>
        private int _Windows_Emotional_Changes_Num = 6;

        /// <summary>
        /// 特殊状态
        /// </summary>
        private int _Windows_Special_1_Num = 6;

        /// <summary>
        /// 特殊状态2
        /// </summary>
        private int _Windows_Special_2_Num = 18;

        /// <summary>
        /// 特殊状态3
        /// </summary>
        private int _Windows_Special_3_Num = 18;

        /// <summary>
        /// 数量计算-心率能力综合
        /// </summary>
        private List<double> _lst_Hand_LFn_All = new List<double>();

        /// <summary>
        /// 采集数据集合-能量
        /// </summary>
        private List<int> _lst_Hand_Energy_All = new List<int>();

        /// <summary>
        /// 采集数据集合-集中程度
        /// </summary>
        private List<int> _lst_Jiji_State_Level_All = new List<int>();

        /// <summary>
        /// 采集数据集合-适应性
        /// </summary>
        private List<int> _lst_ShiYing_State_Level_All = new List<int>();

        /// <summary>
        /// 采集数据集合-XY轴
        /// </summary>
        private List<string> _lst_X_Y_All = new List<string>();

        /// <summary>
        /// 采集数据集合-X
        /// </summary>
        private List<int> _lst_X_All = new List<int>();

        /// <summary>
        /// 采集数据集合-Y
        /// </summary>
        private List<int> _lst_Y_All = new List<int>();

        /// <summary>
        /// 采集状态数据集合-视觉疲劳
        /// </summary>
        private List<int> _lst_Visual_Fatigue_State_Level_All = new List<int>();

        /// <summary>
        /// 采集状态数据集合-脑力疲劳
        /// </summary>
        private List<int> _lst_Mental_Fatigue_State_Level_All = new List<int>();

        /// <summary>
        /// 采集状态数据集合-脑力疲劳-大窗口60/5
        /// </summary>
        private List<int> _lst_Mental_Fatigue_State_Level = new List<int>();

        /// <summary>
        /// 采集状态数据集合-XY轴
        /// </summary>
        private List<int> _lst_X_Y = new List<int>();

        /// <summary>
        /// 采集数据集合-疲劳2
        /// </summary>
        private List<int> _Lst_Fatigue_State_2_Level_All = new List<int>();

        /// <summary>
        /// 上一次的Summary_Broadcast
        /// </summary>
        private List<int> lst_Summary_Pre = new List<int>();
        /// <summary>
        /// 上一次的Summary_Broadcast_ALL
        /// </summary>
        private List<int> lst_Summary_ALL_Pre = new List<int>();

        /// <summary>
        /// 汇聚数据集
        /// </summary>
        private List<Output_State> lst_return = new List<Output_State>();

        #endregion

        #region 是否执行

        /// <summary>
        /// 构造函数
        /// </summary>
        public StateAssessment(UserInfo vUserInfo = null, string vDictionary = "", string vLanguage = "CHS")
        {
            // Null is allowed here; Start substitutes a default UserInfo.
            _userInfo = vUserInfo;
            // An empty string keeps the built-in tables.
            _dictionary = vDictionary;
            // Only dictionary rows whose language field equals this value are loaded; the default
            // is "CHS".
            _language = vLanguage;
        }

        /// <summary>
        /// 状态事件
        /// </summary>
        public event State_Handle State_Event;

        /// <summary>
        /// 启动
        /// </summary>
        public void Start()
        {

            // The run flag is set before the worker exists, so its loop starts at once. Calling
            // Start again aborts a live worker and starts a fresh one over the same histories and
            // the same _return.
            IsDo = true;

            // A null user gets Age 10 and Mode 1. Mode is used everywhere as the '|' variant
            // index, so with the two-variant tables it must be 1 or 2.
            if (_userInfo == null)
            {
                _userInfo = new UserInfo();
                _userInfo.Age = 10;
                _userInfo.Mode = 1;
            }

            // Age is raised to a minimum of 5; nothing else in this class reads Age.
            if (_userInfo.Age < 5)
            {
                _userInfo.Age = 5;
            }

            // The tables are reloaded only when a dictionary was given; otherwise the static
            // defaults, or whatever an earlier reload left in them, stay in use.
            if (_dictionary != "")
            {
                // Position i in this list is filled from dictionary rows of group i + 1, so the
                // order of these Add calls fixes the group numbering. Group 0 is reserved for the
                // connectives.
                List<Dictionary<int, string>> lst_Dictionary = new List<Dictionary<int, string>>();

                List<Dictionary<string, string>> lst_Dictionary_P = new List<Dictionary<string, string>>();

                lst_Dictionary.Add(ShiYing_Level);
                lst_Dictionary.Add(Jiji_Level);
                lst_Dictionary.Add(ZuKang_Level);
                lst_Dictionary.Add(JinZhang_Level);
                // Placeholder for group 5. That table has string keys and lives in
                // lst_Dictionary_P, and the loop below sends index 4 there. Without this entry
                // every later group number would shift by one.
                lst_Dictionary.Add(null);
                lst_Dictionary_P.Add(HRV_Energy_Level);
                lst_Dictionary.Add(Hand_BM_Level);
                lst_Dictionary.Add(VisualFatigue_Level);
                lst_Dictionary.Add(MentalFatigue_Level);
                lst_Dictionary.Add(Energy_Energy_Level);
                lst_Dictionary.Add(Rate_Of_Change_2_Level);
                lst_Dictionary.Add(VisualFatigue_Feel_Level);
                lst_Dictionary.Add(MentalFatigue_Feel_Level);
                lst_Dictionary.Add(Fatigue_2_Level);
                lst_Dictionary.Add(CognitiveStress_Level);
                lst_Dictionary.Add(EmotionalStress_Level);
                lst_Dictionary.Add(Anxiety_Emotion_Level);
                lst_Dictionary.Add(Depression_Emotion_Level);
                lst_Dictionary.Add(Focused_Learning_Level);
                lst_Dictionary.Add(Emotional_Changes_Level);
                lst_Dictionary.Add(Special_1_Level);
                lst_Dictionary.Add(Special_2_Level);
                lst_Dictionary.Add(Special_3_Level);
                lst_Dictionary.Add(Distraction_Absorbed_Level);
                lst_Dictionary.Add(Emotional_Disturbance_Level);
                lst_Dictionary.Add(Best_Practices_Level);
                lst_Dictionary.Add(Fatigue_Sober_Level);
                lst_Dictionary.Add(QiFuXinTai_Level);
                lst_Dictionary.Add(DiMiZhuangTai_Level);
                lst_Dictionary.Add(FuNengLiangZhuangTai_Level);
                lst_Dictionary.Add(Flow_Level);
                lst_Dictionary.Add(Boredom_Level);
                lst_Dictionary.Add(Anxiety_Level);
                lst_Dictionary.Add(Depression_Level);

                // Index walks the table slots, Index1 walks the rows of one group, and Index2
                // walks lst_Dictionary_P once per string-keyed group.
                int Index = 0;
                int Index1 = 0;
                int Index2 = 0;

                // Malformed JSON makes DeserializeObject throw. Start has no catch, so the
                // exception reaches the caller before the worker thread is replaced.
                _lst_dictionaryContents = JsonConvert.DeserializeObject<List<DictionaryContent>>(_dictionary);

                // Group 0 rows become the connectives, filtered to the configured language.
                lst_Conjunctions = _lst_dictionaryContents.Where(t => t.group == 0 && t.language == _language).ToList();

                // Clearing the shared static table affects every instance. The dictionary must
                // supply group-0 rows for the language, with the expected '*' fragments, or later
                // summary lookups throw inside the worker's try.
                Conjunctions_Level.Clear();

                for (Index = 0; Index < lst_Conjunctions.Count; Index++)
                {
                    // Dictionary.Add throws ArgumentException on a repeated serial_number, so each
                    // serial number may appear only once per group and language.
                    Conjunctions_Level.Add(lst_Conjunctions[Index].serial_number, lst_Conjunctions[Index].Content);
                }

                for (Index = 0; Index < lst_Dictionary.Count; Index++)
                {
                    List<DictionaryContent> lst = new List<DictionaryContent>();

                    // Each row's serial_number becomes the level key of its table, and its Content
                    // must follow the '|' and '*' layout.
                    lst = _lst_dictionaryContents.Where(t => t.group == Index + 1 && t.language == _language).ToList().OrderBy(x => x.serial_number).ToList();

                    // For the string-keyed energy table, serial_number is converted to text, so
                    // row 33 becomes key "33" and matches the two-digit pair built from X and Y.
                    if (Index == 4)
                    {
                        lst_Dictionary_P[Index2].Clear();

                        for (Index1 = 0; Index1 < lst.Count; Index1++)
                        {
                            lst_Dictionary_P[Index2].Add(Convert.ToString(lst[Index1].serial_number), lst[Index1].Content);
                        }
                        Index2++;
                    }
                    else
                    {
                        // The built-in entries are dropped before refilling, so a group with no
                        // rows for the language ends up as an empty table.
                        lst_Dictionary[Index].Clear();
                        for (Index1 = 0; Index1 < lst.Count; Index1++)
                        {
                            lst_Dictionary[Index].Add(lst[Index1].serial_number, lst[Index1].Content);
                        }
                    }

                }
            }

            // Stops a previous worker that is still running before a new one is created.
            if (threadState != null)
            {
                if (threadState.IsAlive)
                {
                    threadState.Abort();
                }
            }
            threadState = null;
            // The new worker runs Bracelet_State_CalculationData until IsDo becomes false.
            threadState = new Thread(Bracelet_State_CalculationData);
            threadState.Start();
        }

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="vData"></param>
        public void AddData(InputParameter vData)
        {
            // Only queues the sample. The worker holds the lock on this same list while it
            // evaluates a sample, so AddData waits until that evaluation ends. Any exception here
            // is swallowed.
            try
            {
                lock (_lst_InputParameters_Temp)
                    _lst_InputParameters_Temp.Add(vData);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void Dispose()
        {
            // With IsDo cleared, the worker leaves its loop after the current pass. The histories
            // below are cleared under the same lock the worker holds while processing, so a sample
            // in progress finishes first.
            IsDo = false;

            // The next Start therefore begins again in the state before any adaptability level has
            // been seen.
            Is_First_ShiYing_State = false;

            // Not cleared here: _lst_Hand_BM_New, both previous-summary lists, lst_return and the
            // _return object. Their contents carry over to a later Start.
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

            if (threadState != null)
            {
                if (threadState.IsAlive)
                {
                    // Waits at most one second for the worker; Dispose returns whether or not the
                    // worker has finished.
                    threadState.Join(1000);
                }
            }
        }

        #endregion

        #region 执行程序

        /// <summary>
        /// 状态场景-运行状态
        /// </summary>
        private void Bracelet_State_CalculationData()
        {
            // Each pass evaluates at most one queued sample, the oldest, and then raises the event
            // if the evaluation succeeded.
            while (IsDo)
            {
                try
                {
                    // The Count check happens outside the lock; only the evaluation itself is
                    // locked.
                    if (_lst_InputParameters_Temp.Count > 0)
                    {
                        // The lock is held for the whole evaluation, which keeps AddData and
                        // Dispose from changing the lists in the middle of it.
                        lock (_lst_InputParameters_Temp)
                            if (!Bracelet_State_Real_CalculationData())
                                continue;

                        // The event always receives the same _return instance, and the next sample
                        // overwrites its fields, so a handler that needs a snapshot must copy it.
                        // The event is raised outside the lock, and any exception a handler throws
                        // is swallowed by the catch below.
                        if (State_Event != null)
                            if (_return != null)
                            {
                                State_Event(_return);
                            }
                    }
                    else
                    {
                        // Polls every 50 ms while the queue is empty.
                        System.Threading.Thread.Sleep(50);
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// 状态场景-实时运行状态
        /// </summary>
        private bool Bracelet_State_Real_CalculationData()
        {
            // Evaluates the oldest queued sample into _return and returns true. Any exception
            // returns false, and the loop then skips the event for that pass. There are three
            // paths: ten HR entries equal to -1, ten equal to 0, or normal evaluation. Only the
            // normal path adds the sample to the history.
            try
            {
                // The sample is dropped and only the two summary fields are set, from fragment 0
                // of Conjunctions_Level[1]. All other _return fields keep the values from the
                // previous sample.
                if (_lst_InputParameters_Temp[0].HR.Where(x => x == -1).Count() == 10)
                {
                    _lst_InputParameters_Temp.RemoveAt(0);

                    // Clearing the input history restarts every window count based on
                    // _lst_InputParameters.Count, so full analysis again needs more than 18 new
                    // samples. The other histories, including _lst_X_Y_All, keep their contents.
                    _lst_InputParameters.Clear();

                    _return.Summary_Broadcast = Conjunctions_Level[1].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                    _return.Summary_Display = Conjunctions_Level[1].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                }
                else if (_lst_InputParameters_Temp[0].HR.Where(x => x == 0).Count() == 10)
                {
                    // Same handling as the -1 case, but it uses fragment 1 for the all-zero HR
                    // sample.
                    _lst_InputParameters_Temp.RemoveAt(0);

                    _lst_InputParameters.Clear();

                    _return.Summary_Broadcast = Conjunctions_Level[1].Split('|')[_userInfo.Mode - 1].Split('*')[1];
                    _return.Summary_Display = Conjunctions_Level[1].Split('|')[_userInfo.Mode - 1].Split('*')[1];
                }
                else
                {
                    // Moves the sample from the queue into the history. All the code below reads
                    // it as the last element of _lst_InputParameters.
                    _lst_InputParameters.Add(_lst_InputParameters_Temp[0]);
                    _lst_InputParameters_Temp.RemoveAt(0);

                    #region 适应性

                    // Adaptability is labelled and recorded for every accepted sample. The
                    // no-state branch below never blanks these two fields, and the
                    // first-adaptability check at the end relies on that.
                    _return.ShiYing_State = ShiYing_Level[_lst_InputParameters[_lst_InputParameters.Count - 1].ShiYingLevel].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                    _return.ShiYing_State_Level = _lst_InputParameters[_lst_InputParameters.Count - 1].ShiYingLevel;

                    //计算数据集
                    _lst_ShiYing_State_Level_All.Add(_lst_InputParameters[_lst_InputParameters.Count - 1].ShiYingLevel);

                    #endregion

                    int Int_State = 0;

                    #region 流畅


                    // A null Flow counts as 0, and the value must be a key of Flow_Level.
                    // Int_State is reused for each of the four single-sample states that follow.
                    Int_State = _lst_InputParameters[_lst_InputParameters.Count - 1].Flow == null ? 0 : Convert.ToInt32(_lst_InputParameters[_lst_InputParameters.Count - 1].Flow);

                    _return.Flow_State = Flow_Level[Int_State].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                    _return.Flow_State_Level = Int_State;

                    #endregion

                    Int_State = 0;

                    #region 发呆

                    // A null Boredom counts as 0. The label may be cleared again later by the
                    // summary precedence rule.
                    Int_State = _lst_InputParameters[_lst_InputParameters.Count - 1].Boredom == null ? 0 : Convert.ToInt32(_lst_InputParameters[_lst_InputParameters.Count - 1].Boredom);

                    _return.Boredom_State = Boredom_Level[Int_State].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                    _return.Boredom_State_Level = Int_State;

                    #endregion

                    Int_State = 0;

                    #region 紧张感

                    // A null Anxiety counts as 0. The raw values are read again later by the
                    // windowed anxiety rules.
                    Int_State = _lst_InputParameters[_lst_InputParameters.Count - 1].Anxiety == null ? 0 : Convert.ToInt32(_lst_InputParameters[_lst_InputParameters.Count - 1].Anxiety);

                    _return.Anxiety_State = Anxiety_Level[Int_State].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                    _return.Anxiety_State_Level = Int_State;

                    #endregion

                    Int_State = 0;

                    #region 低落感

                    // A null Depression counts as 0. The raw values are read again later by the
                    // windowed depression rules.
                    Int_State = _lst_InputParameters[_lst_InputParameters.Count - 1].Depression == null ? 0 : Convert.ToInt32(_lst_InputParameters[_lst_InputParameters.Count - 1].Depression);

                    _return.Depression_State = Depression_Level[Int_State].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                    _return.Depression_State_Level = Int_State;

                    #endregion


                    int int_Visual_Fatigue = 0;
                    int int_Mental_Fatigue = 0;


                    #region 视觉疲劳和脑力疲劳

                    // Null fatigue values count as 0. Both values also go into full histories,
                    // which feed the energy override and Fatigue_State_2.
                    int_Visual_Fatigue = _lst_InputParameters[_lst_InputParameters.Count - 1].VisualFatigue == null ? 0 : Convert.ToInt32(_lst_InputParameters[_lst_InputParameters.Count - 1].VisualFatigue);
                    int_Mental_Fatigue = _lst_InputParameters[_lst_InputParameters.Count - 1].MentalFatigue == null ? 0 : Convert.ToInt32(_lst_InputParameters[_lst_InputParameters.Count - 1].MentalFatigue);

                    _return.VisualFatigue_State = VisualFatigue_Level[int_Visual_Fatigue].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                    _return.MentalFatigue_State = MentalFatigue_Level[int_Mental_Fatigue].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                    _return.VisualFatigue_State_Level = int_Visual_Fatigue;
                    _return.MentalFatigue_State_Level = int_Mental_Fatigue;

                    // Rolling list capped at _Windows_Fatigue_Start_Num (18) values; the oldest
                    // value is dropped first.
                    _lst_Mental_Fatigue_State_Level.Add(int_Mental_Fatigue);

                    if (_lst_Mental_Fatigue_State_Level.Count > _Windows_Fatigue_Start_Num)
                    {
                        _lst_Mental_Fatigue_State_Level.RemoveAt(0);
                    }

                    // These full histories grow by one value per accepted sample and are cleared
                    // only by Dispose. The window code reads their tails.
                    _lst_Visual_Fatigue_State_Level_All.Add(int_Visual_Fatigue);
                    _lst_Mental_Fatigue_State_Level_All.Add(int_Mental_Fatigue);


                    #endregion


                    #region 能量

                    #region LFN

                    // A NaN LFn is replaced with 100.0, which lands in the top class (>= 63).
                    if (!double.IsNaN(_lst_InputParameters[_lst_InputParameters.Count - 1].LFn))
                    {
                        _lst_Hand_LFn_All.Add(_lst_InputParameters[_lst_InputParameters.Count - 1].LFn);
                    }
                    else
                    {
                        _lst_Hand_LFn_All.Add(100.0);
                    }

                    // Rebuilt for every sample with three entries: the percentage shares of
                    // classes 1, 0 and -1, in that order.
                    _lst_Hand_Energy_Percentage.Clear();

                    //数据处理
                    if (_lst_Hand_LFn_All.Count >= 3)
                    {
                        // With three or more values, the class comes from the mean of the last
                        // three LFn, rounded to two decimals: >= 63 gives 1, >= 45 gives 0,
                        // anything lower gives -1. Example: 60, 70 and 65 average 65, which is
                        // class 1.
                        double double_Mean = Math.Round(_lst_Hand_LFn_All.GetRange(_lst_Hand_LFn_All.Count - 3, 3).Average(), 2);


                        _lst_Hand_Energy_All.Add(double_Mean >= 63 ? 1 : double_Mean >= 45 ? 0 : -1);

                        //最近3个比例计算
                        _lst_Hand_Energy_Percentage.Add(Math.Round(_lst_Hand_Energy_All.GetRange(_lst_Hand_Energy_All.Count - 3, 3).Where(s => s == 1).Count() / 3.0 * 100, 2));
                        // Shares over the last three classes. For classes 1, 0, 1 the list becomes
                        // 66.67, 33.33 and 0.
                        _lst_Hand_Energy_Percentage.Add(Math.Round(_lst_Hand_Energy_All.GetRange(_lst_Hand_Energy_All.Count - 3, 3).Where(s => s == 0).Count() / 3.0 * 100, 2));
                        _lst_Hand_Energy_Percentage.Add(Math.Round(_lst_Hand_Energy_All.GetRange(_lst_Hand_Energy_All.Count - 3, 3).Where(s => s == -1).Count() / 3.0 * 100, 2));

                    }
                    else
                    {
                        // Until three values exist, the class uses the mean of every LFn so far
                        // and the shares count every class so far. A first LFn of 50 gives class 0
                        // and shares 0, 100, 0.
                        _lst_Hand_Energy_All.Add(_lst_Hand_LFn_All.Average() >= 63 ? 1 : _lst_Hand_LFn_All.Average() >= 45 ? 0 : -1);

                        //不足3个 比例计算

                        _lst_Hand_Energy_Percentage.Add(Math.Round(_lst_Hand_Energy_All.Where(s => s == 1).Count() / (double)_lst_Hand_Energy_All.Count * 100, 2));
                        _lst_Hand_Energy_Percentage.Add(Math.Round(_lst_Hand_Energy_All.Where(s => s == 0).Count() / (double)_lst_Hand_Energy_All.Count * 100, 2));
                        _lst_Hand_Energy_Percentage.Add(Math.Round(_lst_Hand_Energy_All.Where(s => s == -1).Count() / (double)_lst_Hand_Energy_All.Count * 100, 2));

                    }

                    #endregion

                    //x轴取比例最大值所在的位置，y轴 3-交感，2-平衡，1-副交感
                    double double_Max = 0;
                    // X is 3, 2 or 1 for whichever class (1, 0 or -1) holds the largest share. The
                    // strict > keeps the first of tied shares, so a 50/50 split between classes 1
                    // and 0 gives X = 3. At least one share is always positive, so X is never left
                    // at 0.
                    int Int_X = 0;
                    for (int i = 0; i < _lst_Hand_Energy_Percentage.Count; i++)
                    {
                        if (_lst_Hand_Energy_Percentage[i] > double_Max)
                        {
                            double_Max = _lst_Hand_Energy_Percentage[i];
                            Int_X = 3 - i;
                        }
                    }
                    // Y reflects only the newest class: 1 gives 3, 0 gives 2, -1 gives 1.
                    int Int_Y = _lst_Hand_Energy_All[_lst_Hand_Energy_All.Count - 1] == 1 ? 3 : _lst_Hand_Energy_All[_lst_Hand_Energy_All.Count - 1] == 0 ? 2 : 1;

                    // Builds a two-digit code such as "32" (X 3, Y 2). Both digits are always 1 to
                    // 3, so the code is always one of the nine keys of HRV_Energy_Level, and
                    // Energy_State_Level stores the same number as an int.
                    string String_State = Int_X.ToString() + Int_Y.ToString();


                    _return.Energy_State = HRV_Energy_Level[String_State].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                    _return.Energy_State_Level = Convert.ToInt32(String_State);

                    //计算数据集

                    _lst_X_All.Add(Int_X);
                    // X and Y are also kept separately, because the fatigue-feel rules read the
                    // latest value of each.
                    _lst_Y_All.Add(Int_Y);
                    // _lst_X_Y_All feeds every dominant-pair window. It is cleared once when
                    // adaptability first appears, so its count can differ from the input history's
                    // count.
                    _lst_X_Y_All.Add(String_State);

                    #endregion

                    // Output_BM reports 1 unless a movement classification finishes on this
                    // sample.
                    int Int_BM = 1;

                    // Full analysis needs more than 18 accepted samples and an adaptability level
                    // seen at least once; otherwise the branch below blanks every state.
                    if (_lst_InputParameters.Count > _Windows_Start_Num && Is_First_ShiYing_State)
                    {
                        #region 任务状态

                        //获取动作窗口的数据
                        List<double> _lst_Hand_BM_New_Array = _lst_InputParameters[_lst_InputParameters.Count - 1].BM_New;

                        //按每隔5个取2个进行处理
                        do
                        {
                            // Keeps the first two of every five values. The loop consumes the
                            // sample's own BM_New list, leaving it empty. It needs a non-null list
                            // whose length is a positive multiple of 5, or GetRange or RemoveRange
                            // throws and the catch ends the pass. Example: 25 values yield 10.
                            _lst_Hand_BM_New.AddRange(_lst_Hand_BM_New_Array.GetRange(0, 2));

                            _lst_Hand_BM_New_Array.RemoveRange(0, 5);
                        }
                        while (_lst_Hand_BM_New_Array.Count > 0);

                        // At 10 values per sample, a classification happens every 12 samples.
                        if (_lst_Hand_BM_New.Count >= 120)
                        {
                            List<double> lst_Temp_BM = new List<double>();

                            // Hand_Movements appends to and empties the list it receives, so it
                            // gets this copy rather than the buffer itself.
                            lst_Temp_BM.AddRange(_lst_Hand_BM_New);

                            int int_Hand_Movements = 0;

                            int_Hand_Movements = Hand_Movements(lst_Temp_BM);

                            _return.BM_State_Level = int_Hand_Movements;
                            Int_BM = int_Hand_Movements;
                            _return.BM_State = Hand_BM_Level[int_Hand_Movements].Split('|')[_userInfo.Mode - 1].Split('*')[0];

                            // Only the classified 120 values are removed; any surplus starts the
                            // next batch.
                            _lst_Hand_BM_New.RemoveRange(0, 120);
                        }

                        #endregion

                        #region XY

                        int int_Energy_Energy = 0;
                        int int_Mental_Fatigue_Num = 0;
                        int int_Window_Num = 0;


                        // The window is 6 on multiples of 6 and 60 on multiples of 60, and the
                        // later check wins. A count of 36 uses 6, while a count of 60 uses 60.
                        if (_lst_X_Y_All.Count % _Windows_Energy_Energy_State_Num_Short == 0)
                        {
                            int_Window_Num = _Windows_Energy_Energy_State_Num_Short;
                        }

                        if (_lst_X_Y_All.Count % _Windows_Energy_Energy_State_Num == 0)
                        {
                            int_Window_Num = _Windows_Energy_Energy_State_Num;
                        }

                        // Between these boundaries Energy_Energy_State keeps its previous value.
                        if (_lst_X_Y_All.Count % _Windows_Energy_Energy_State_Num_Short == 0 || _lst_X_Y_All.Count % _Windows_Energy_Energy_State_Num == 0)
                        {
                            // Finds the most frequent pair in the window. OrderByDescending is
                            // stable and GroupBy yields groups in order of first appearance, so on
                            // a tie the pair seen earliest in the window wins.
                            var _temp = _lst_X_Y_All.GetRange(_lst_X_Y_All.Count - int_Window_Num, int_Window_Num).GroupBy(item => item).OrderByDescending(gro => gro.Count()).Select(gro => new { num = gro.Key, count = gro.Count() }).Take(1);

                            // Adds the digits of that pair to the latest ShiYing level. Example:
                            // ShiYing 2 with dominant pair "32" gives 2 + 3 + 2 = 7.
                            foreach (var s in _temp)
                            {
                                //x,y轴求和加上适应性
                                int_Energy_Energy = _lst_ShiYing_State_Level_All[_lst_ShiYing_State_Level_All.Count - 1] + Convert.ToInt32(s.num.Substring(0, 1)) + Convert.ToInt32(s.num.Substring(1, 1));
                            }

                            // For a sum of 4 or less, the count n of MentalFatigue values equal to
                            // 1 in the same window can override the sum. With a window of 6: n of
                            // 3 or 4 gives 2, n of 5 gives 1, n of 6 gives 0, and n of 0 to 2
                            // keeps the sum. With a window of 60: n of 30 to 40 gives 2, n of 41
                            // to 50 gives 1, and only n of 60 gives 0.
                            if (int_Energy_Energy <= 4)
                            {
                                // The full mental-fatigue history is never cleared when
                                // adaptability first appears, so it always holds at least a full
                                // window here.
                                int_Mental_Fatigue_Num = _lst_Mental_Fatigue_State_Level_All.GetRange(_lst_Mental_Fatigue_State_Level_All.Count - int_Window_Num, int_Window_Num).Where(x => x == 1).Count();

                                if (int_Window_Num * 0.5 <= int_Mental_Fatigue_Num && int_Mental_Fatigue_Num <= int_Window_Num * 0.67)
                                {
                                    int_Energy_Energy = 2;
                                }
                                else if (int_Window_Num * 0.66 < int_Mental_Fatigue_Num && int_Mental_Fatigue_Num < int_Window_Num * 0.84)
                                {
                                    int_Energy_Energy = 1;
                                }
                                else if (int_Mental_Fatigue_Num == int_Window_Num)
                                {
                                    int_Energy_Energy = 0;
                                }
                            }

                            // The sum or override value is always 0 to 9, which are exactly the
                            // keys of Energy_Energy_Level.
                            _return.Energy_Energy_State = Energy_Energy_Level[int_Energy_Energy].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                            _return.Energy_Energy_State_Level = int_Energy_Energy;


                        }

                        #endregion

                        ////集中程度、阻抗程度、紧张程度

                        _return.Jiji_State = Jiji_Level[_lst_InputParameters[_lst_InputParameters.Count - 1].JijiLevel].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                        // These three lookups need JijiLevel, ZuKangLevel and JinZhangLevel to be
                        // keys of their tables; they are raw values of the newest sample.
                        _return.ZuKang_State = ZuKang_Level[_lst_InputParameters[_lst_InputParameters.Count - 1].ZuKangLevel].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                        _return.JinZhang_State = JinZhang_Level[_lst_InputParameters[_lst_InputParameters.Count - 1].JinZhangLevel].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                        _return.Jiji_State_Level = _lst_InputParameters[_lst_InputParameters.Count - 1].JijiLevel;
                        _return.ZuKang_State_Level = _lst_InputParameters[_lst_InputParameters.Count - 1].ZuKangLevel;
                        _return.JinZhang_State_Level = _lst_InputParameters[_lst_InputParameters.Count - 1].JinZhangLevel;

                        #region 视觉疲劳感和脑力疲劳感

                        // Both feel levels stay 0 unless this sample's own fatigue level is 1.
                        // With that flag set, they depend on the ShiYing level and on S, the
                        // latest X + Y sum, which is 2 to 6.
                        int Int_Visual_Feel = 0;
                        int Int_Mental_Feel = 0;

                        #region 适应性1 视觉疲劳
                        // ShiYing 1: S up to 4 gives level 3, S of 5 or 6 gives level 2.
                        if (_return.ShiYing_State_Level == 1)
                        {
                            if ((_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1]) <= 4)
                            {
                                if (_return.VisualFatigue_State_Level == 1)
                                {
                                    Int_Visual_Feel = 3;
                                }
                            }
                            else if ((_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1]) == 5 || (_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1]) == 6)
                            {
                                if (_return.VisualFatigue_State_Level == 1)
                                {
                                    Int_Visual_Feel = 2;
                                }
                            }
                        }
                        #endregion

                        #region 适应性1 脑力疲劳
                        // Same ShiYing 1 mapping, driven by MentalFatigue.
                        if (_return.ShiYing_State_Level == 1)
                        {
                            if ((_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1]) <= 4)
                            {
                                if (_return.MentalFatigue_State_Level == 1)
                                {
                                    Int_Mental_Feel = 3;
                                }
                            }
                            else if ((_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1]) == 5 || (_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1]) == 6)
                            {
                                if (_return.MentalFatigue_State_Level == 1)
                                {
                                    Int_Mental_Feel = 2;
                                }
                            }
                        }
                        #endregion

                        #region 适应性2

                        #region #####视觉####
                        // ShiYing 2: S of 2 gives 3, S of 3 or 4 gives 2. The last branch catches
                        // the remaining sums 5 and 6 and gives 1. Example: X 2, Y 1 with visual
                        // fatigue gives level 2.
                        if (_return.ShiYing_State_Level == 2)
                        {
                            if ((_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1]) == 2)
                            {
                                if (_return.VisualFatigue_State_Level == 1)
                                {
                                    Int_Visual_Feel = 3;
                                }
                            }
                            else if ((_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1]) == 3 || (_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1]) == 4)
                            {
                                if (_return.VisualFatigue_State_Level == 1)
                                {
                                    Int_Visual_Feel = 2;
                                }
                            }
                            else if ((_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1]) <= 5 || (_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1]) == 6)
                            {
                                if (_return.VisualFatigue_State_Level == 1)
                                {
                                    Int_Visual_Feel = 1;
                                }
                            }

                        }
                        #endregion


                        #region #####脑力####
                        // Same ShiYing 2 mapping, driven by MentalFatigue.
                        if (_return.ShiYing_State_Level == 2)
                        {
                            if ((_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1]) == 2)
                            {
                                if (_return.MentalFatigue_State_Level == 1)
                                {
                                    Int_Mental_Feel = 3;
                                }
                            }
                            else if ((_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1]) == 3 || (_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1]) == 4)
                            {
                                if (_return.MentalFatigue_State_Level == 1)
                                {
                                    Int_Mental_Feel = 2;
                                }
                            }
                            else if ((_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1]) <= 5 || (_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1]) == 6)
                            {
                                if (_return.MentalFatigue_State_Level == 1)
                                {
                                    Int_Mental_Feel = 1;
                                }
                            }

                        }
                        #endregion

                        #endregion

                        #region 适应性3

                        #region #####视觉####
                        // ShiYing 3: S of 2 gives 2, S of 3 or 4 gives 1, and S of 5 or 6 stays 0.
                        // ShiYing 0 always leaves 0.
                        if (_return.ShiYing_State_Level == 3)
                        {
                            if ((_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1]) == 2)
                            {
                                if (_return.VisualFatigue_State_Level == 1)
                                {
                                    Int_Visual_Feel = 2;
                                }
                            }
                            else if ((_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1]) == 3 || (_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1]) == 4)
                            {
                                if (_return.VisualFatigue_State_Level == 1)
                                {
                                    Int_Visual_Feel = 1;
                                }
                            }
                        }
                        #endregion


                        #region #####脑力####
                        // Same ShiYing 3 mapping, driven by MentalFatigue.
                        if (_return.ShiYing_State_Level == 3)
                        {
                            if ((_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1]) == 2)
                            {
                                if (_return.MentalFatigue_State_Level == 1)
                                {
                                    Int_Mental_Feel = 2;
                                }
                            }
                            else if ((_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1]) == 3 || (_lst_X_All[_lst_X_All.Count - 1] + _lst_Y_All[_lst_Y_All.Count - 1]) == 4)
                            {
                                if (_return.MentalFatigue_State_Level == 1)
                                {
                                    Int_Mental_Feel = 1;
                                }
                            }
                        }
                        #endregion

                        #endregion


                        #region 视觉疲劳
                        // Written on every analysed sample, so the feel levels always reflect the
                        // newest sample.
                        _return.Visual_Fatigue_Feel_State = VisualFatigue_Feel_Level[Int_Visual_Feel].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                        _return.Visual_Fatigue_Feel_State_Level = Int_Visual_Feel;
                        #endregion


                        #region 脑力疲劳
                        _return.Mental_Fatigue_Feel_State = MentalFatigue_Feel_Level[Int_Mental_Feel].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                        _return.Mental_Fatigue_Feel_State_Level = Int_Mental_Feel;
                        #endregion

                        #endregion

                        #region 情感刺激

                        int int_Cognitive_Stress = 0;

                        // A null CognitiveStress counts as 0, and the value must be a key from -1
                        // to 2.
                        int_Cognitive_Stress = _lst_InputParameters[_lst_InputParameters.Count - 1].CognitiveStress == null ? 0 : Convert.ToInt32(_lst_InputParameters[_lst_InputParameters.Count - 1].CognitiveStress);

                        _return.CognitiveStress_State = CognitiveStress_Level[int_Cognitive_Stress].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                        _return.CognitiveStress_State_Level = int_Cognitive_Stress;

                        int int_Emotional_Stress = 0;

                        int_Emotional_Stress = _lst_InputParameters[_lst_InputParameters.Count - 1].EmotionalStress == null ? 0 : Convert.ToInt32(_lst_InputParameters[_lst_InputParameters.Count - 1].EmotionalStress);

                        _return.EmotionalStress_State = EmotionalStress_Level[int_Emotional_Stress].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                        _return.EmotionalStress_State_Level = int_Emotional_Stress;


                        // Evaluated only on multiples of 6. At that point the history holds more
                        // than 18 samples, so the eleven-sample lookback below always fits.
                        int int_Anxiety_Emotion = 0;
                        int int_Continuous = 0;
                        int int_Smax = 0;
                        List<int?> lst_temp = new List<int?>();

                        if (_lst_InputParameters.Count % _Windows_Anxiety_Num == 0)
                        {
                            // Walks the eleven newest samples from newest to oldest. The counter
                            // resets on every value that is not 1 or 2, so it ends as the length
                            // of the unbroken run that reaches back to the eleventh-newest sample.
                            for (int i = 1; i < (_Windows_Anxiety_Num * 2); i++)
                            {
                                lst_temp.Add(_lst_InputParameters[_lst_InputParameters.Count - i].Anxiety);

                                if (_lst_InputParameters[_lst_InputParameters.Count - i].Anxiety == 2 || _lst_InputParameters[_lst_InputParameters.Count - i].Anxiety == 1)
                                {
                                    int_Continuous += 1;
                                }
                                else
                                {
                                    int_Continuous = 0;
                                }
                            }

                            // Slides six six-value windows across the eleven collected values and
                            // keeps the largest count of values >= 1; a null never counts.
                            // Example: values 1, 0, 2, 1, 0, 1 in one window count 4.
                            for (int i = 0; i < _Windows_Anxiety_Num; i++)
                            {
                                int s = lst_temp.GetRange(i, _Windows_Anxiety_Num).Where(x => x >= 1).Count();
                                if (s > int_Smax)
                                {
                                    int_Smax = s;
                                }
                            }


                            // Four of six gives level 1, and the run rule below can raise it to 2.
                            // Example: if the five oldest values are all 1 or 2 and the value just
                            // newer is 0, the run ends at 5 and the level is 2.
                            if (int_Smax >= 4)
                            {
                                int_Anxiety_Emotion = 1;
                            }

                            if (int_Continuous >= 4)
                            {
                                int_Anxiety_Emotion = 2;
                            }

                            _return.Anxiety_Emotion_State = Anxiety_Emotion_Level[int_Anxiety_Emotion].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                            _return.Anxiety_Emotion_State_Level = int_Anxiety_Emotion;
                        }
                        else
                        {
                            // Unlike most states, this one is cleared to empty and 0 between
                            // boundaries, so Mode-2 rules that read it only see a non-zero level
                            // on the boundary sample.
                            _return.Anxiety_Emotion_State = "";
                            _return.Anxiety_Emotion_State_Level = 0;
                        }

                        // Uses the same eleven-sample scan as the anxiety rule, applied to
                        // Depression.
                        if (_lst_InputParameters.Count % _Windows_Depression_Num == 0)
                        {


                            int low = 0;
                            int continuous = 0;
                            int lenLow = 0;
                            int int_Len = 0;

                            List<int?> List_Temp = new List<int?>();

                            // As with anxiety, continuous ends as the run of 1 or 2 values that
                            // reaches the eleventh-newest sample.
                            for (int i = 1; i < (_Windows_Depression_Num * 2); i++)
                            {
                                List_Temp.Add(_lst_InputParameters[_lst_InputParameters.Count - i].Depression);

                                if (_lst_InputParameters[_lst_InputParameters.Count - i].Depression == 2 || _lst_InputParameters[_lst_InputParameters.Count - i].Depression == 1)
                                {
                                    continuous += 1;
                                }
                                else
                                {
                                    continuous = 0;
                                }

                            }



                            // lenLow is the largest count of values >= 1 in any six-value window
                            // of the eleven.
                            for (int i = 0; i < _Windows_Depression_Num; i++)
                            {
                                int_Len = List_Temp.GetRange(i, _Windows_Depression_Num).Where(x => x >= 1).Count();



                                if (int_Len > lenLow)
                                {
                                    lenLow = int_Len;
                                }
                            }


                            if (lenLow >= 4)
                            {
                                low = 1;
                            }

                            // Level 2 also needs Energy_Energy_State_Level of 4 or less. That
                            // value comes from the most recent energy window, which may be an
                            // earlier boundary.
                            if (continuous >= 4 && _return.Energy_Energy_State_Level <= 4)
                            {
                                low = 2;
                            }

                            _return.Depression_Emotion_State = Depression_Emotion_Level[low].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                            _return.Depression_Emotion_State_Level = low;
                        }
                        else
                        {
                            // Cleared between boundaries, like the anxiety emotion.
                            _return.Depression_Emotion_State = "";
                            _return.Depression_Emotion_State_Level = 0;
                        }

                        #endregion

                        #region 变化2
                        // Change_2 starts at 0 on every analysed sample, so a jump shows for one
                        // sample only unless a window trend overrides it.
                        int Change_2 = 0;

                        // With at least two pairs, the rate of change is rewritten on every
                        // sample: 1 for "33" to "11", 4 for "11" to "33", 0 for anything else.
                        if (_lst_X_Y_All.Count >= 2)
                        {
                            if (_lst_X_Y_All[_lst_X_Y_All.Count - 2] == "33" && _lst_X_Y_All[_lst_X_Y_All.Count - 1] == "11")
                            {
                                Change_2 = 1;
                            }

                            if (_lst_X_Y_All[_lst_X_Y_All.Count - 2] == "11" && _lst_X_Y_All[_lst_X_Y_All.Count - 1] == "33")
                            {
                                Change_2 = 4;
                            }

                            _return.Rate_Of_Change_2 = Rate_Of_Change_2_Level[Change_2].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                            _return.Rate_Of_Change_2_Level = Change_2;
                        }

                        // On multiples of 6, once twelve pairs exist, compares the dominant pair
                        // of the previous six with that of the latest six. Example: the old pair
                        // "33" (sum 6) against the new pair "21" (sum 3) falls by 3 and gives
                        // level 2.
                        if (_lst_X_Y_All.Count >= _Windows_Changing_Trend_Start_Num * 2 && _lst_X_Y_All.Count % _Windows_Changing_Trend_Start_Num == 0)
                        {
                            int int_X_Y_Now = 0;
                            int int_X_Y_Old = 0;

                            // Uses the same tie rule as the energy window: the earliest-seen pair
                            // wins a tie.
                            var _temp = _lst_X_Y_All.GetRange(_lst_X_Y_All.Count - _Windows_Changing_Trend_Start_Num * 2, _Windows_Changing_Trend_Start_Num).GroupBy(item => item).OrderByDescending(gro => gro.Count()).Select(gro => new { num = gro.Key, count = gro.Count() }).Take(1);

                            foreach (var s in _temp)
                            {
                                int_X_Y_Old = Convert.ToInt32(s.num.Substring(0, 1)) + Convert.ToInt32(s.num.Substring(1, 1));
                            }

                            _temp = _lst_X_Y_All.GetRange(_lst_X_Y_All.Count - _Windows_Changing_Trend_Start_Num, _Windows_Changing_Trend_Start_Num).GroupBy(item => item).OrderByDescending(gro => gro.Count()).Select(gro => new { num = gro.Key, count = gro.Count() }).Take(1);

                            foreach (var s in _temp)
                            {
                                int_X_Y_Now = Convert.ToInt32(s.num.Substring(0, 1)) + Convert.ToInt32(s.num.Substring(1, 1));
                            }

                            // A change smaller than 3 keeps whatever the jump check set.
                            if (int_X_Y_Old - int_X_Y_Now >= 3)
                            {
                                Change_2 = 2;
                            }

                            if (int_X_Y_Now - int_X_Y_Old >= 3)
                            {
                                Change_2 = 3;
                            }

                            _return.Rate_Of_Change_2 = Rate_Of_Change_2_Level[Change_2].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                            _return.Rate_Of_Change_2_Level = Change_2;

                        }



                        #endregion

                        #region 疲劳2

                        // The per-window level and the key string are not reset between
                        // iterations. A window whose key matches no rule keeps the previous
                        // window's level, and the maximum is taken below anyway.
                        int Int_Fatigue_State_2_Level_One = 0;
                        int Int_Fatigue_State_2_Level = 0;
                        string String_Fatigue_State_2_New = "";
                        int Int_Visual_Num = 0;
                        int Int_Mental_Num = 0;

                        // Runs on multiples of 6 in the input history, so Special_1 below always
                        // finds an entry appended on the same sample.
                        if (_lst_InputParameters.Count % _Windows_Fatigue_State_2_Num == 0)
                        {
                            // Examines up to six six-pair windows, each shifted one sample further
                            // back. The i bound stops a shift that would reach before the start of
                            // the pair history.
                            for (int i = 0; i < _Windows_Fatigue_State_2_Num && i <= _lst_X_Y_All.Count - _Windows_Fatigue_State_2_Num; i++)
                            {
                                var _temp = _lst_X_Y_All.GetRange(_lst_X_Y_All.Count - _Windows_Fatigue_State_2_Num - i, _Windows_Fatigue_State_2_Num).GroupBy(item => item).OrderByDescending(gro => gro.Count()).Select(gro => new { num = gro.Key, count = gro.Count() }).Take(1);

                                foreach (var s in _temp)
                                {
                                    // The key combines the ShiYing level i places from the end of
                                    // its own history with the window's dominant pair, for example
                                    // "2|12".
                                    String_Fatigue_State_2_New = (_lst_ShiYing_State_Level_All[_lst_ShiYing_State_Level_All.Count - i - 1].ToString()) + "|" + s.num;
                                }

                                // Counts visual and mental values equal to 1 over the same shifted
                                // window; their sum ranges from 0 to 12.
                                Int_Visual_Num = _lst_Visual_Fatigue_State_Level_All.GetRange(_lst_Visual_Fatigue_State_Level_All.Count - _Windows_Fatigue_State_2_Num - i, _Windows_Fatigue_State_2_Num).Where(x => x == 1).Count();
                                Int_Mental_Num = _lst_Mental_Fatigue_State_Level_All.GetRange(_lst_Mental_Fatigue_State_Level_All.Count - _Windows_Fatigue_State_2_Num - i, _Windows_Fatigue_State_2_Num).Where(x => x == 1).Count();

                                // Thresholds on a 12 scale: 0.83 = 9.96, 0.66 = 7.92, 0.5 = 6. For
                                // these keys a sum of 10 to 12 gives 3, 8 or 9 gives 2, 6 or 7
                                // gives 1.
                                if (String_Fatigue_State_2_New == "2|12" || String_Fatigue_State_2_New == "2|21" || String_Fatigue_State_2_New == "2|22")
                                {
                                    if ((Int_Visual_Num + Int_Mental_Num) >= _Windows_Fatigue_State_2_Num * 2 * 0.83)
                                    {
                                        Int_Fatigue_State_2_Level_One = 3;
                                    }
                                    else if (_Windows_Fatigue_State_2_Num * 2 * 0.66 <= (Int_Visual_Num + Int_Mental_Num) && (Int_Visual_Num + Int_Mental_Num) < _Windows_Fatigue_State_2_Num * 2 * 0.83)
                                    {
                                        Int_Fatigue_State_2_Level_One = 2;
                                    }
                                    else if (_Windows_Fatigue_State_2_Num * 2 * 0.5 <= (Int_Visual_Num + Int_Mental_Num) && (Int_Visual_Num + Int_Mental_Num) < _Windows_Fatigue_State_2_Num * 2 * 0.66)
                                    {
                                        Int_Fatigue_State_2_Level_One = 1;
                                    }
                                }
                                else if (String_Fatigue_State_2_New == "2|11")
                                {
                                    // Key "2|11": a sum of 8 or more gives 3, 6 or 7 gives 2, 4 or
                                    // 5 (0.33 = 3.96) gives 1.
                                    if ((Int_Visual_Num + Int_Mental_Num) >= _Windows_Fatigue_State_2_Num * 2 * 0.66)
                                    {
                                        Int_Fatigue_State_2_Level_One = 3;
                                    }
                                    else if (_Windows_Fatigue_State_2_Num * 2 * 0.5 <= (Int_Visual_Num + Int_Mental_Num) && (Int_Visual_Num + Int_Mental_Num) < _Windows_Fatigue_State_2_Num * 2 * 0.66)
                                    {
                                        Int_Fatigue_State_2_Level_One = 2;
                                    }
                                    else if (_Windows_Fatigue_State_2_Num * 2 * 0.33 <= (Int_Visual_Num + Int_Mental_Num) && (Int_Visual_Num + Int_Mental_Num) < _Windows_Fatigue_State_2_Num * 2 * 0.5)
                                    {
                                        Int_Fatigue_State_2_Level_One = 1;
                                    }
                                }
                                else if (String_Fatigue_State_2_New == "1|12" || String_Fatigue_State_2_New == "1|21" || String_Fatigue_State_2_New == "1|22")
                                {
                                    // Keys "1|12", "1|21" and "1|22" use the same cut-offs as
                                    // "2|11".
                                    if ((Int_Visual_Num + Int_Mental_Num) >= _Windows_Fatigue_State_2_Num * 2 * 0.66)
                                    {
                                        Int_Fatigue_State_2_Level_One = 3;
                                    }
                                    else if (_Windows_Fatigue_State_2_Num * 2 * 0.5 <= (Int_Visual_Num + Int_Mental_Num) && (Int_Visual_Num + Int_Mental_Num) < _Windows_Fatigue_State_2_Num * 2 * 0.66)
                                    {
                                        Int_Fatigue_State_2_Level_One = 2;
                                    }
                                    else if (_Windows_Fatigue_State_2_Num * 2 * 0.33 <= (Int_Visual_Num + Int_Mental_Num) && (Int_Visual_Num + Int_Mental_Num) < _Windows_Fatigue_State_2_Num * 2 * 0.5)
                                    {
                                        Int_Fatigue_State_2_Level_One = 1;
                                    }
                                }
                                else if (String_Fatigue_State_2_New == "1|11")
                                {
                                    // Key "1|11": a sum of 6 or more gives 3, 4 or 5 gives 2, 2 or
                                    // 3 (0.16 = 1.92) gives 1. Any other key, such as those with
                                    // ShiYing 3 or pairs with a digit 3, sets nothing.
                                    if ((Int_Visual_Num + Int_Mental_Num) >= _Windows_Fatigue_State_2_Num * 2 * 0.5)
                                    {
                                        Int_Fatigue_State_2_Level_One = 3;
                                    }
                                    else if (_Windows_Fatigue_State_2_Num * 2 * 0.33 <= (Int_Visual_Num + Int_Mental_Num) && (Int_Visual_Num + Int_Mental_Num) < _Windows_Fatigue_State_2_Num * 2 * 0.5)
                                    {
                                        Int_Fatigue_State_2_Level_One = 2;
                                    }
                                    else if (_Windows_Fatigue_State_2_Num * 2 * 0.16 <= (Int_Visual_Num + Int_Mental_Num) && (Int_Visual_Num + Int_Mental_Num) < _Windows_Fatigue_State_2_Num * 2 * 0.33)
                                    {
                                        Int_Fatigue_State_2_Level_One = 1;
                                    }
                                }




                                // Keeps the highest level over all examined windows.
                                if (Int_Fatigue_State_2_Level_One > Int_Fatigue_State_2_Level)
                                {
                                    Int_Fatigue_State_2_Level = Int_Fatigue_State_2_Level_One;
                                }
                            }

                            _return.Fatigue_State_2 = Fatigue_2_Level[Int_Fatigue_State_2_Level].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                            _return.Fatigue_State_2_Level = Int_Fatigue_State_2_Level;



                            // Appended only on boundaries. Special_1 reads the last entry.
                            _Lst_Fatigue_State_2_Level_All.Add(_return.Fatigue_State_2_Level);
                        }


                        #endregion

                        #region 集中学习状态Focused_Learning_State


                        // Scans the last six samples. A null CognitiveStress, EmotionalStress or
                        // Flow never satisfies its comparison.
                        if (_lst_InputParameters.Count % _Windows_Focused_Learning_Num == 0)
                        {
                            int int_Focused_Learning_Num = 0;

                            //脑力活动
                            bool blnWorking = false;
                            //思考
                            bool blnBeDaydreaming = false;
                            //感觉
                            bool blnAnyFeelings = false;
                            //紧张程度
                            int intAnxiety_Num = 0;
                            //有去做任务
                            bool blnHaveToDo = false;


                            // blnWorking is set by any CognitiveStress >= 1, blnBeDaydreaming by
                            // any JijiLevel 3, blnAnyFeelings by any EmotionalStress > 0, and
                            // blnHaveToDo by any Flow 1. intAnxiety_Num keeps the highest Anxiety.
                            for (int i = 0; i < _Windows_Focused_Learning_Num; i++)
                            {
                                if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].CognitiveStress >= 1)
                                {
                                    blnWorking = true;
                                }

                                if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].JijiLevel == 3)
                                {
                                    blnBeDaydreaming = true;
                                }

                                if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].EmotionalStress > 0)
                                {
                                    blnAnyFeelings = true;
                                }

                                if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].Anxiety != null)
                                {
                                    if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].Anxiety > intAnxiety_Num)
                                    {
                                        intAnxiety_Num = Convert.ToInt32(_lst_InputParameters[_lst_InputParameters.Count - i - 1].Anxiety);
                                    }
                                }

                                if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].Flow != null)
                                {
                                    if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].Flow == 1)
                                    {
                                        blnHaveToDo = true;
                                    }
                                }

                            }

                            // Level 3 when no anxiety was seen, otherwise 2. Example: one sample
                            // with CognitiveStress 1 and another with JijiLevel 3, with Anxiety 1
                            // anywhere in the window, gives 2.
                            if (blnWorking && blnBeDaydreaming)
                            {
                                if (intAnxiety_Num == 0)
                                {
                                    int_Focused_Learning_Num = 3;
                                }
                                else
                                {
                                    int_Focused_Learning_Num = 2;
                                }
                            }

                            // Needs !blnWorking, so it never competes with the branch above. The
                            // energy level is the last computed value and may come from an earlier
                            // window.
                            if (_return.Energy_Energy_State_Level >= 5 && !blnWorking && !blnBeDaydreaming && !blnAnyFeelings && !blnHaveToDo)
                            {
                                int_Focused_Learning_Num = 1;
                            }



                            _return.Focused_Learning_State = Focused_Learning_Level[int_Focused_Learning_Num].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                            _return.Focused_Learning_State_Level = int_Focused_Learning_Num;
                        }

                        #endregion

                        #region 情感状态

                        // Scans the last six samples. Here blnWorking means any EmotionalStress >
                        // 0, intBrain_Num is the highest ZuKangLevel, blnAnxiety is the highest
                        // Anxiety, and the remaining flags mark any JijiLevel > 0, CognitiveStress
                        // > 0 or Depression > 0.
                        if (_lst_InputParameters.Count % _Windows_Emotional_Changes_Num == 0)
                        {
                            int Emotional_Changes = 0;

                            //感觉
                            bool blnWorking = false;
                            //阻抗
                            int intBrain_Num = 0;


                            //焦虑
                            int blnAnxiety = 0;
                            //集中程度
                            bool blnJijiLevel = false;
                            //脑力
                            bool blnAnyFeelings = false;
                            //低落
                            bool blnBeDaydreaming = false;
                            //紧张程度
                            bool intAnxiety_Num = false;


                            for (int i = 0; i < _Windows_Emotional_Changes_Num; i++)
                            {
                                if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].EmotionalStress > 0)
                                {
                                    blnWorking = true;
                                }

                                if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].ZuKangLevel > intBrain_Num)
                                {
                                    intBrain_Num = _lst_InputParameters[_lst_InputParameters.Count - i - 1].ZuKangLevel;
                                }

                                if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].Anxiety != null)
                                {
                                    // intAnxiety_Num turns true as soon as any Anxiety of 1 or
                                    // more raises the maximum above its starting 0.
                                    if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].Anxiety > blnAnxiety)
                                    {
                                        blnAnxiety = Convert.ToInt32(_lst_InputParameters[_lst_InputParameters.Count - i - 1].Anxiety);
                                        intAnxiety_Num = true;
                                    }
                                }

                                if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].JijiLevel > 0)
                                {
                                    blnJijiLevel = true;
                                }

                                if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].CognitiveStress != null)
                                {
                                    if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].CognitiveStress > 0)
                                    {
                                        blnAnyFeelings = true;
                                    }
                                }

                                if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].Depression != null)
                                {
                                    if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].Depression > 0)
                                    {
                                        blnBeDaydreaming = true;
                                    }
                                }


                            }

                            // Without emotional stress, only the calm rule below can set a level.
                            // With it, anxiety 2 gives 4 when ZuKang reached 3 and 5 otherwise.
                            // Anxiety 1 gives 4 for ZuKang 3, 3 for ZuKang 2 and 5 otherwise.
                            // Anxiety 0 leaves 0.
                            if (blnWorking)
                            {
                                //非常紧张
                                if (blnAnxiety == 2)
                                {
                                    if (intBrain_Num == 3)
                                    {
                                        Emotional_Changes = 4;
                                    }
                                    else
                                    {
                                        Emotional_Changes = 5;
                                    }
                                }
                                //紧张
                                else if (blnAnxiety == 1)
                                {
                                    if (intBrain_Num == 3)
                                    {
                                        Emotional_Changes = 4;
                                    }
                                    else if (intBrain_Num == 2)
                                    {
                                        Emotional_Changes = 3;
                                    }
                                    else
                                    {
                                        Emotional_Changes = 5;
                                    }
                                }


                                // Overrides the anxiety result. Example: EmotionalStress 1,
                                // JijiLevel 1, ZuKang 2 and Depression 1 within the window give 2.
                                if ((blnJijiLevel || blnAnyFeelings) && intBrain_Num >= 2 && blnBeDaydreaming)
                                {
                                    Emotional_Changes = 2;
                                }
                            }

                            //平静
                            if (!blnWorking && !intAnxiety_Num && !blnBeDaydreaming && intBrain_Num <= 1)
                            {
                                // The calm level needs no emotional stress, no anxiety, no
                                // depression and a ZuKang maximum of 1 or less.
                                Emotional_Changes = 1;
                            }



                            _return.Emotional_Changes_State = Emotional_Changes_Level[Emotional_Changes].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                            _return.Emotional_Changes_State_Level = Emotional_Changes;
                        }

                        #endregion

                        #region 特殊状态

                        //特殊状态一

                        if (_lst_InputParameters.Count % _Windows_Special_1_Num == 0)
                        {
                            //特殊状态一级
                            int int_Special_1 = 0;
                            //疲劳状态（疲劳程度为2级）
                            bool blnFatigue = false;
                            //任务进行中
                            bool blnWorking = false;
                            //与任务相关的情绪状态（给出了不满意及平静情绪状态）
                            bool blnEmotionTask = false;
                            //感觉
                            bool blnAnyFeelings = false;

                            // Fatigue_State_2 is computed earlier on the same boundary, so this
                            // entry belongs to the current sample. Moving this block above the
                            // fatigue block would read a stale or missing entry.
                            if (_Lst_Fatigue_State_2_Level_All[_Lst_Fatigue_State_2_Level_All.Count - 1] >= 2)
                            {
                                blnFatigue = true;
                            }

                            for (int i = 0; i < _Windows_Special_1_Num; i++)
                            {
                                if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].JijiLevel >= 1)
                                {
                                    blnWorking = true;
                                }

                                if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].CognitiveStress != null)
                                {
                                    if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].CognitiveStress >= 1)
                                    {
                                        blnEmotionTask = true;
                                    }
                                }

                                if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].EmotionalStress != null)
                                {
                                    if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].EmotionalStress >= 1)
                                    {
                                        blnAnyFeelings = true;
                                    }
                                }
                            }

                            // All four conditions are needed: fatigue level 2 or more, and within
                            // the last six samples a JijiLevel >= 1, a CognitiveStress >= 1 and an
                            // EmotionalStress >= 1.
                            if (blnFatigue && blnWorking != false && blnEmotionTask != false && blnAnyFeelings)
                            {
                                int_Special_1 = 1;
                            }

                            _return.Special_1_State = Special_1_Level[int_Special_1].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                            _return.Special_1_State_Level = int_Special_1;
                        }


                        //特殊状态2、3
                        if (_lst_InputParameters.Count > _Windows_Special_2_Num * 2)
                        {

                            // Runs on multiples of 18 once more than 36 samples exist. At that
                            // point every offset used below, up to 35 samples back, is in range.
                            if (_lst_InputParameters.Count % _Windows_Special_2_Num == 0)
                            {
                                //特殊状态2级
                                int int_Special_2 = 0;

                                //特殊状态3级
                                int int_Special_3 = 0;

                                List<bool> lst_Temp = new List<bool>();

                                List<bool> lst_Temp_1 = new List<bool>();

                                int int_Start = 0;
                                int int_Step = 0;

                                // Each int_Start selects an 18-sample window, running from oldest
                                // to newest, from Count - int_Start to Count - int_Start + 17.
                                // Starts 35 down to 18 slide that window forward one sample at a
                                // time until it ends at the newest sample.
                                for (int_Start = _Windows_Special_2_Num * 2 - 1; int_Start >= _Windows_Special_2_Num; int_Start--)
                                {
                                    lst_Temp.Clear();

                                    for (int_Step = 0; int_Step < _Windows_Special_2_Num; int_Step++)
                                    {
                                        // The list length acts as the stage: first find a
                                        // JijiLevel > 0, then a later CognitiveStress > 0, then a
                                        // later Anxiety > 1. Each sample can complete only one
                                        // stage, and after the third stage is reached the
                                        // remaining steps do nothing.
                                        switch (lst_Temp.Count)
                                        {
                                            case 0:
                                                if (_lst_InputParameters[_lst_InputParameters.Count - (int_Start - int_Step)].JijiLevel > 0)
                                                {
                                                    lst_Temp.Add(true);
                                                }
                                                break;
                                            case 1:
                                                if (_lst_InputParameters[_lst_InputParameters.Count - (int_Start - int_Step)].CognitiveStress != null)
                                                {
                                                    if (_lst_InputParameters[_lst_InputParameters.Count - (int_Start - int_Step)].CognitiveStress > 0)
                                                    {
                                                        lst_Temp.Add(true);
                                                    }
                                                }
                                                break;
                                            case 2:
                                                if (_lst_InputParameters[_lst_InputParameters.Count - (int_Start - int_Step)].Anxiety != null)
                                                {
                                                    if (_lst_InputParameters[_lst_InputParameters.Count - (int_Start - int_Step)].Anxiety > 1)
                                                    {
                                                        lst_Temp.Add(true);
                                                    }
                                                }

                                                break;

                                        }
                                    }

                                    // The first window that completes all three stages sets the
                                    // level and stops the search.
                                    if (lst_Temp.Where(x => x == true).Count() == 3)
                                    {
                                        int_Special_2 = 1;
                                        break;
                                    }
                                }




                                // Same staged search over the same windows, but the third stage
                                // needs Depression > 1.
                                for (int_Start = _Windows_Special_3_Num * 2 - 1; int_Start >= _Windows_Special_3_Num; int_Start--)
                                {
                                    lst_Temp_1.Clear();

                                    for (int_Step = 0; int_Step < _Windows_Special_3_Num; int_Step++)
                                    {
                                        switch (lst_Temp_1.Count)
                                        {
                                            case 0:
                                                if (_lst_InputParameters[_lst_InputParameters.Count - (int_Start - int_Step)].JijiLevel > 0)
                                                {
                                                    lst_Temp_1.Add(true);
                                                }
                                                break;
                                            case 1:
                                                if (_lst_InputParameters[_lst_InputParameters.Count - (int_Start - int_Step)].CognitiveStress != null)
                                                {
                                                    if (_lst_InputParameters[_lst_InputParameters.Count - (int_Start - int_Step)].CognitiveStress > 0)
                                                    {
                                                        lst_Temp_1.Add(true);
                                                    }
                                                }
                                                break;
                                            case 2:
                                                if (_lst_InputParameters[_lst_InputParameters.Count - (int_Start - int_Step)].Depression != null)
                                                {
                                                    if (_lst_InputParameters[_lst_InputParameters.Count - (int_Start - int_Step)].Depression > 1)
                                                    {
                                                        lst_Temp_1.Add(true);
                                                    }
                                                }
                                                break;

                                        }
                                    }

                                    if (lst_Temp_1.Where(x => x == true).Count() == 3)
                                    {
                                        int_Special_3 = 1;
                                        break;
                                    }
                                }

                                _return.Special_2_State = Special_2_Level[int_Special_2].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                                _return.Special_2_State_Level = int_Special_2;

                                _return.Special_3_State = Special_3_Level[int_Special_3].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                                _return.Special_3_State_Level = int_Special_3;
                            }

                        }

                        //特殊状态4
                        if (_lst_InputParameters.Count % _Windows_Special_1_Num == 0)
                        {
                            // Three counts over the last six samples, one for each of the three
                            // trait-based states below; each state becomes 1 when its count is at
                            // least 1.
                            int int_Special_4_1 = 0;
                            int int_Special_4_2 = 0;
                            int int_Special_4_3 = 0;

                            for (int i = 0; i < _Windows_Special_1_Num; i++)
                            {

                                // Counts samples where both Neuroticism and EmotionalStress equal
                                // 1; a null in either field skips the sample.
                                if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].Neuroticism != null && _lst_InputParameters[_lst_InputParameters.Count - i - 1].EmotionalStress != null)
                                {
                                    if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].Neuroticism == 1 && _lst_InputParameters[_lst_InputParameters.Count - i - 1].EmotionalStress == 1)
                                    {
                                        int_Special_4_1 += 1;
                                    }
                                }


                            }



                            for (int i = 0; i < _Windows_Special_1_Num; i++)
                            {

                                if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].AnxietyTrait != null)
                                {

                                    // Counts samples where AnxietyTrait is 1 and ShiYingLevel is
                                    // 1.
                                    if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].AnxietyTrait == 1 && _lst_InputParameters[_lst_InputParameters.Count - i - 1].ShiYingLevel == 1)
                                    {
                                        int_Special_4_2 += 1;
                                    }
                                }

                            }


                            bool blnAnxietyTrait = false;

                            bool blnDepression = false;

                            for (int i = 0; i < _Windows_Special_1_Num; i++)
                            {
                                blnAnxietyTrait = false;
                                blnDepression = false;

                                // The two flags are reset for every sample, so a sample adds at
                                // most 1 even when both conditions match. Together they count
                                // samples where TypeD is 1 and Depression is 1 or 2.
                                if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].TypeD != null && _lst_InputParameters[_lst_InputParameters.Count - i - 1].Depression != null)
                                {
                                    if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].TypeD == 1 && _lst_InputParameters[_lst_InputParameters.Count - i - 1].Depression == 1)
                                    {
                                        blnAnxietyTrait = true;
                                    }
                                }


                                if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].TypeD != null && _lst_InputParameters[_lst_InputParameters.Count - i - 1].Depression != null)
                                {
                                    if (_lst_InputParameters[_lst_InputParameters.Count - i - 1].TypeD == 1 && _lst_InputParameters[_lst_InputParameters.Count - i - 1].Depression == 2)
                                    {
                                        blnDepression = true;
                                    }
                                }


                                if (blnAnxietyTrait || blnDepression)
                                {
                                    int_Special_4_3 += 1;
                                }
                            }

                            int int_QiFuXinTai = 0;
                            int int_DiMiZhuangTai = 0;
                            int int_FuNengLiangZhuangTai = 0;

                            // Any single matching sample in the window is enough to set the level.
                            if (int_Special_4_1 >= 1)
                            {
                                int_QiFuXinTai = 1;
                            }

                            _return.QiFuXinTai_State = QiFuXinTai_Level[int_QiFuXinTai].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                            _return.QiFuXinTai_State_Level = int_QiFuXinTai;

                            if (int_Special_4_2 >= 1)
                            {
                                int_DiMiZhuangTai = 1;
                            }
                            _return.DiMiZhuangTai_State = DiMiZhuangTai_Level[int_DiMiZhuangTai].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                            _return.DiMiZhuangTai_State_Level = int_DiMiZhuangTai;

                            if (int_Special_4_3 >= 1)
                            {
                                int_FuNengLiangZhuangTai = 1;
                            }

                            _return.FuNengLiangZhuangTai_State = FuNengLiangZhuangTai_Level[int_FuNengLiangZhuangTai].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                            _return.FuNengLiangZhuangTai_State_Level = int_FuNengLiangZhuangTai;


                        }

                        #endregion

                        #region 对话状态

                        //2 分心 1 专心 

                        if (_userInfo.Mode == 2)
                        {
                            // Mode-2 dialogue states use the six-sample depression window and its
                            // boundaries.
                            if (_lst_InputParameters.Count % _Windows_Depression_Num == 0)
                            {
                                int int_Distraction_Absorbed = 0;

                                List<bool> lst_Temp = new List<bool>();

                                int i = 0;
                                // A sample with a null CognitiveStress counts as not idle and
                                // cannot set level 2.
                                for (i = 1; i <= _Windows_Depression_Num; i++)
                                {
                                    if (_lst_InputParameters[_lst_InputParameters.Count - i].CognitiveStress != null)
                                    {
                                        // Any sample with JijiLevel 3 and CognitiveStress >= 1
                                        // sets level 2.
                                        if (_lst_InputParameters[_lst_InputParameters.Count - i].JijiLevel == 3 && _lst_InputParameters[_lst_InputParameters.Count - i].CognitiveStress >= 1)
                                        {
                                            int_Distraction_Absorbed = 2;
                                        }


                                        // The idle test needs JijiLevel 0, CognitiveStress 0 or
                                        // -1, and the last computed energy level above 4.
                                        if (_lst_InputParameters[_lst_InputParameters.Count - i].JijiLevel == 0 && (_lst_InputParameters[_lst_InputParameters.Count - i].CognitiveStress == 0 || _lst_InputParameters[_lst_InputParameters.Count - i].CognitiveStress == -1) && _return.Energy_Energy_State_Level > 4)
                                        {
                                            lst_Temp.Add(true);
                                        }
                                        else
                                        {
                                            lst_Temp.Add(false);
                                        }
                                    }
                                    else
                                    {
                                        lst_Temp.Add(false);
                                    }
                                }

                                // Level 1 needs all six samples to pass the idle test. Idle
                                // samples have JijiLevel 0 and so cannot also set level 2, so when
                                // all six pass, the result is always 1.
                                if (lst_Temp.Where(x => x == true).Count() == _Windows_Depression_Num)
                                {
                                    int_Distraction_Absorbed = 1;
                                }



                                _return.Distraction_Absorbed_State = Distraction_Absorbed_Level[int_Distraction_Absorbed].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                                _return.Distraction_Absorbed_State_Level = int_Distraction_Absorbed;
                            }
                        }


                        //情绪干扰
                        if (_userInfo.Mode == 2)
                        {
                            // Four counters over the last six samples. Samples with a null
                            // EmotionalStress are skipped entirely. The anxiety and depression
                            // emotion levels used here were set on this same boundary.
                            if (_lst_InputParameters.Count % _Windows_Depression_Num == 0)
                            {
                                int Emotional_Disturbance = 0;

                                int _Condition_1 = 0;
                                int _Condition_2 = 0;
                                int _Condition_3 = 0;
                                int _Condition_4 = 0;

                                for (int i = 1; i <= _Windows_Depression_Num; i++)
                                {
                                    if (_lst_InputParameters[_lst_InputParameters.Count - i].EmotionalStress != null)
                                    {
                                        // A calm sample needs EmotionalStress -1, JinZhangLevel 0
                                        // and no anxiety or depression emotion.
                                        if (_lst_InputParameters[_lst_InputParameters.Count - i].EmotionalStress == -1 && _lst_InputParameters[_lst_InputParameters.Count - i].JinZhangLevel == 0 && _return.Anxiety_Emotion_State_Level == 0 && _return.Depression_Emotion_State_Level == 0)
                                        {
                                            _Condition_1 += 1;
                                        }

                                        if (_lst_InputParameters[_lst_InputParameters.Count - i].EmotionalStress == 2 && _return.Anxiety_Emotion_State_Level >= 1)
                                        {
                                            _Condition_2 += 1;
                                        }

                                        if (_lst_InputParameters[_lst_InputParameters.Count - i].EmotionalStress == 2 && _return.Depression_Emotion_State_Level >= 1)
                                        {
                                            _Condition_3 += 1;
                                        }

                                        if (_lst_InputParameters[_lst_InputParameters.Count - i].EmotionalStress == 2 && _lst_InputParameters[_lst_InputParameters.Count - i].ZuKangLevel == 3 && _return.Anxiety_Emotion_State_Level >= 1)
                                        {
                                            _Condition_4 += 1;
                                        }
                                    }
                                }

                                // All six samples calm gives 1. Otherwise the counters with
                                // EmotionalStress 2 decide.
                                if (_Condition_1 == _Windows_Depression_Num)
                                {
                                    Emotional_Disturbance = 1;
                                }
                                else if (_Condition_2 > 0 || _Condition_3 > 0)
                                {
                                    // Condition 4 counts a subset of the samples that condition 2
                                    // counts, so _Condition_4 >= _Condition_2 holds only when they
                                    // are equal. Example: 3, 3 and 1 for conditions 2, 4 and 3
                                    // gives 4. With conditions 2 = 3, 4 = 1 and 3 = 2, the result
                                    // is 3.
                                    if (_Condition_4 >= _Condition_2)
                                    {
                                        if (_Condition_4 >= _Condition_3)
                                        {
                                            Emotional_Disturbance = 4;
                                        }
                                        else
                                        {
                                            Emotional_Disturbance = 2;
                                        }
                                    }
                                    else
                                    {
                                        if (_Condition_2 >= _Condition_3)
                                        {
                                            Emotional_Disturbance = 3;
                                        }
                                        else
                                        {
                                            Emotional_Disturbance = 2;
                                        }
                                    }
                                }

                                _return.Emotional_Disturbance_State = Emotional_Disturbance_Level[Emotional_Disturbance].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                                _return.Emotional_Disturbance_State_Level = Emotional_Disturbance;
                            }
                        }

                        //最佳状态
                        if (_userInfo.Mode == 2)
                        {
                            // Starts at 1 and drops to 0 on the first disqualifier.
                            if (_lst_InputParameters.Count % _Windows_Depression_Num == 0)
                            {
                                int BPCondition_1 = 1;

                                // The energy sum must be above 6 before the samples are checked at
                                // all.
                                if (_return.Energy_Energy_State_Level <= 6)
                                {
                                    BPCondition_1 = 0;
                                }
                                else
                                {
                                    // Any of these in the last six samples disqualifies: JijiLevel
                                    // 3, CognitiveStress >= 1, ZuKangLevel 3, EmotionalStress >= 1
                                    // or JinZhangLevel >= 2.
                                    for (int i = 1; i <= _Windows_Depression_Num; i++)
                                    {
                                        if (_lst_InputParameters[_lst_InputParameters.Count - i].JijiLevel == 3)
                                        {
                                            BPCondition_1 = 0;
                                            break;
                                        }

                                        if (_lst_InputParameters[_lst_InputParameters.Count - i].CognitiveStress != null)
                                        {
                                            if (_lst_InputParameters[_lst_InputParameters.Count - i].CognitiveStress >= 1)
                                            {
                                                BPCondition_1 = 0;
                                                break;
                                            }
                                        }

                                        if (_lst_InputParameters[_lst_InputParameters.Count - i].ZuKangLevel == 3)
                                        {
                                            BPCondition_1 = 0;
                                            break;
                                        }

                                        if (_lst_InputParameters[_lst_InputParameters.Count - i].EmotionalStress != null)
                                        {
                                            if (_lst_InputParameters[_lst_InputParameters.Count - i].EmotionalStress >= 1)
                                            {
                                                BPCondition_1 = 0;
                                                break;
                                            }
                                        }

                                        if (_lst_InputParameters[_lst_InputParameters.Count - i].JinZhangLevel >= 2)
                                        {
                                            BPCondition_1 = 0;
                                            break;
                                        }

                                        // These two levels belong to the current sample rather
                                        // than to sample i, so either being at least 1
                                        // disqualifies on the first iteration.
                                        if (_return.Anxiety_Emotion_State_Level >= 1)
                                        {
                                            BPCondition_1 = 0;
                                            break;
                                        }

                                        if (_return.Depression_Emotion_State_Level >= 1)
                                        {
                                            BPCondition_1 = 0;
                                            break;
                                        }
                                    }
                                }

                                _return.Best_Practices_State = Best_Practices_Level[BPCondition_1].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                                _return.Best_Practices_State_Level = BPCondition_1;
                            }
                        }


                        if (_userInfo.Mode == 2)
                        {
                            // Level 1 needs Fatigue_State_2 of at least 2 and a sample in the last
                            // six that combines JijiLevel 3 or CognitiveStress >= 1 with
                            // EmotionalStress >= 1. A null compares as false.
                            if (_lst_InputParameters.Count % _Windows_Depression_Num == 0)
                            {
                                int int_Fatigue_Sober = 0;

                                // Fatigue_State_2_Level was set earlier on this same boundary, so
                                // it reflects the current sample.
                                if (_return.Fatigue_State_2_Level >= 2)
                                {
                                    for (int i = 1; i <= _Windows_Depression_Num; i++)
                                    {
                                        if (_lst_InputParameters[_lst_InputParameters.Count - i].JijiLevel == 3 || _lst_InputParameters[_lst_InputParameters.Count - i].CognitiveStress >= 1)
                                        {
                                            if (_lst_InputParameters[_lst_InputParameters.Count - i].EmotionalStress >= 1)
                                            {
                                                int_Fatigue_Sober = 1;
                                                break;
                                            }
                                        }
                                    }
                                }
                                _return.Fatigue_Sober_State = Fatigue_Sober_Level[int_Fatigue_Sober].Split('|')[_userInfo.Mode - 1].Split('*')[0];
                                _return.Fatigue_Sober_State_Level = int_Fatigue_Sober;
                            }
                        }


                        #endregion
                    }
                    else
                    {
                        #region 无状态数据

                        // Runs until adaptability has appeared and more than 18 samples are held.
                        // It overwrites every listed field with empty text and -1, including the
                        // per-sample labels set above and the summaries. The ShiYing fields are
                        // not in this list, so the check below still sees this sample's level.
                        _return.Anxiety_Emotion_State = "";
                        _return.Anxiety_Emotion_State_Level = -1;
                        _return.Anxiety_State = "";
                        _return.Anxiety_State_Level = -1;
                        _return.Best_Practices_State = "";
                        _return.Best_Practices_State_Level = -1;
                        _return.BM_State = "";
                        _return.BM_State_Level = -1;
                        _return.Boredom_State = "";
                        _return.Boredom_State_Level = -1;
                        _return.CognitiveStress_State = "";
                        _return.CognitiveStress_State_Level = -1;
                        _return.Depression_Emotion_State = "";
                        _return.Depression_Emotion_State_Level = -1;
                        _return.Depression_State = "";
                        _return.Depression_State_Level = -1;
                        _return.DiMiZhuangTai_State = "";
                        _return.DiMiZhuangTai_State_Level = -1;
                        _return.Distraction_Absorbed_State = "";
                        _return.Distraction_Absorbed_State_Level = -1;
                        _return.EmotionalStress_State = "";
                        _return.EmotionalStress_State_Level = -1;
                        _return.Emotional_Changes_State = "";
                        _return.Emotional_Changes_State_Level = -1;
                        _return.Emotional_Disturbance_State = "";
                        _return.Emotional_Disturbance_State_Level = -1;
                        _return.Energy_Energy_State = "";
                        _return.Energy_Energy_State_Level = -1;
                        _return.Energy_State = "";
                        _return.Energy_State_Level = -1;
                        _return.Fatigue_Sober_State = "";
                        _return.Fatigue_Sober_State_Level = -1;
                        _return.Fatigue_State_2 = "";
                        _return.Fatigue_State_2_Level = -1;
                        _return.Flow_State = "";
                        _return.Flow_State_Level = -1;
                        _return.Focused_Learning_State = "";
                        _return.Focused_Learning_State_Level = -1;
                        _return.FuNengLiangZhuangTai_State = "";
                        _return.FuNengLiangZhuangTai_State_Level = -1;
                        _return.Jiji_State = "";
                        _return.Jiji_State_Level = -1;
                        _return.JinZhang_State = "";
                        _return.JinZhang_State_Level = -1;
                        _return.MentalFatigue_State = "";
                        _return.MentalFatigue_State_Level = -1;
                        _return.Mental_Fatigue_Feel_State = "";
                        _return.Mental_Fatigue_Feel_State_Level = -1;
                        _return.QiFuXinTai_State = "";
                        _return.QiFuXinTai_State_Level = -1;
                        _return.Rate_Of_Change_2 = "";
                        _return.Rate_Of_Change_2_Level = -1;
                        _return.Special_1_State = "";
                        _return.Special_1_State_Level = -1;
                        _return.Special_2_State = "";
                        _return.Special_2_State_Level = -1;
                        _return.Special_3_State = "";
                        _return.Special_3_State_Level = -1;
                        _return.Summary_Broadcast = "";
                        _return.Summary_Display = "";
                        _return.VisualFatigue_State = "";
                        _return.VisualFatigue_State_Level = -1;
                        _return.Visual_Fatigue_Feel_State = "";
                        _return.Visual_Fatigue_Feel_State_Level = -1;
                        _return.ZuKang_State = "";
                        _return.ZuKang_State_Level = -1;

                        #endregion
                    }

                    //首次出现适应性状态时，重新开始统计XY
                    if (_return.ShiYing_State_Level > 0 && !Is_First_ShiYing_State)
                    {
                        // Happens once per Start. It clears the pair history, including this
                        // sample's pair, so pair windows count from the next sample. Because this
                        // check follows the gate, full analysis can start no earlier than the next
                        // sample.
                        Is_First_ShiYing_State = true;
                        _lst_X_Y_All.Clear();
                    }

                    #region 输出坐标

                    // Places the point inside the band for its X. X 1 gives 1 minus the share of
                    // class -1, so shares 0, 33.33, 66.67 give 0.33. X 2 gives 1.5 plus the share
                    // of class 1 minus the share of class -1. X 3 gives 2 plus the share of class
                    // 1, so shares 66.67, 33.33, 0 give 2.67.
                    if (Int_X == 1)
                    {
                        _return.Output_X = 1 - Math.Round(_lst_Hand_Energy_Percentage[2] / 100, 2);
                    }
                    else if (Int_X == 2)
                    {
                        _return.Output_X = 1.5 + Math.Round(_lst_Hand_Energy_Percentage[0] / 100, 2) - Math.Round(_lst_Hand_Energy_Percentage[2] / 100, 2);
                    }
                    else
                    {
                        _return.Output_X = 2 + Math.Round(_lst_Hand_Energy_Percentage[0] / 100, 2);
                    }

                    // Y is 5, 3 or 1 for the newest class 1, 0 or -1.
                    _return.Output_Y = _lst_Hand_Energy_All[_lst_Hand_Energy_All.Count - 1] == 1 ? 5 : _lst_Hand_Energy_All[_lst_Hand_Energy_All.Count - 1] == 0 ? 3 : 1;
                    _return.Output_Energy = _lst_Hand_Energy_All[_lst_Hand_Energy_All.Count - 1];
                    _return.Output_BM = Int_BM;
                    // This is the field's own list. The next sample clears and refills it, so a
                    // handler sees it change.
                    _return.Output_Energy_Percentage = _lst_Hand_Energy_Percentage;

                    #endregion

                    #region 总结性语句

                    string str_Broadcast = "";
                    string str_Display = "";
                    string str_Part_1 = "";
                    string str_Part_2 = "";
                    string str_Part_3 = "";

                    List<int> lst_Summary = new List<int>();
                    List<int> lst_Summary_ALL = new List<int>();

                    lst_return.Add(_return);

                    // Summaries are built only after adaptability has first appeared. On multiples
                    // of 6 an eight-slot aggregate summary is built; on every other sample a
                    // ten-slot summary of the single-sample states is built.
                    if (Is_First_ShiYing_State)
                    {
                        if (_lst_InputParameters.Count % _Windows_Summary_Num == 0)
                        {
                            // Slot order: energy, focused learning, rate of change, emotional
                            // changes, the three Special states, then fatigue. A slot is -100
                            // (absent) when its label is empty. The Special fields are also
                            // checked for null, because they are written only at their own window
                            // boundaries.
                            lst_Summary_ALL.Add(_return.Energy_Energy_State != "" ? _return.Energy_Energy_State_Level : -100);
                            lst_Summary_ALL.Add(_return.Focused_Learning_State != "" ? _return.Focused_Learning_State_Level : -100);
                            lst_Summary_ALL.Add(_return.Rate_Of_Change_2 != "" ? _return.Rate_Of_Change_2_Level : -100);
                            lst_Summary_ALL.Add(_return.Emotional_Changes_State != "" ? _return.Emotional_Changes_State_Level : -100);
                            lst_Summary_ALL.Add(_return.Special_1_State != "" && _return.Special_1_State != null ? _return.Special_1_State_Level : -100);
                            lst_Summary_ALL.Add(_return.Special_2_State != "" && _return.Special_2_State != null ? _return.Special_2_State_Level : -100);
                            lst_Summary_ALL.Add(_return.Special_3_State != "" && _return.Special_3_State != null ? _return.Special_3_State_Level : -100);
                            lst_Summary_ALL.Add(_return.Fatigue_State_2 != "" ? _return.Fatigue_State_2_Level : -100);

                            // With seven or eight slots present, any slot that was also present
                            // last time is blanked, even if its level changed. Example: previous
                            // [7, 3, ...] and current [7, 2, ...] blank both of the first two
                            // slots.
                            if (lst_Summary_ALL.Where(x => x != -100).Count() > 6)
                            {
                                if (lst_Summary_ALL_Pre != null)
                                {
                                    if (lst_Summary_ALL_Pre.Count > 0)
                                    {
                                        lst_Summary_ALL = ClearRepeatItem(lst_Summary_ALL, lst_Summary_ALL_Pre);
                                    }
                                }
                            }

                            // Part 1 is the energy phrase (index 1 of its entry) with a comma, led
                            // by connective fragment 0.
                            str_Part_1 += lst_Summary_ALL[0] != -100 ? Energy_Energy_Level[lst_Summary_ALL[0]].Split('|')[_userInfo.Mode - 1].Split('*')[1] + "，" : "";

                            if (str_Part_1 != "")
                            {
                                str_Broadcast = str_Broadcast + Conjunctions_Level[0].Split('|')[_userInfo.Mode - 1].Split('*')[0] + str_Part_1;
                            }

                            // Part 2 joins the phrases of slots 1 to 6, each followed by a
                            // full-width comma.
                            str_Part_2 += lst_Summary_ALL[1] != -100 ? Focused_Learning_Level[lst_Summary_ALL[1]].Split('|')[_userInfo.Mode - 1].Split('*')[1] + "，" : "";
                            str_Part_2 += lst_Summary_ALL[2] != -100 ? Rate_Of_Change_2_Level[lst_Summary_ALL[2]].Split('|')[_userInfo.Mode - 1].Split('*')[1] + "，" : "";
                            str_Part_2 += lst_Summary_ALL[3] != -100 ? Emotional_Changes_Level[lst_Summary_ALL[3]].Split('|')[_userInfo.Mode - 1].Split('*')[1] + "，" : "";
                            str_Part_2 += lst_Summary_ALL[4] != -100 ? Special_1_Level[lst_Summary_ALL[4]].Split('|')[_userInfo.Mode - 1].Split('*')[1] + "，" : "";
                            str_Part_2 += lst_Summary_ALL[5] != -100 ? Special_2_Level[lst_Summary_ALL[5]].Split('|')[_userInfo.Mode - 1].Split('*')[1] + "，" : "";
                            str_Part_2 += lst_Summary_ALL[6] != -100 ? Special_3_Level[lst_Summary_ALL[6]].Split('|')[_userInfo.Mode - 1].Split('*')[1] + "，" : "";

                            // The part's own trailing comma is removed and a new one appended.
                            // Fragment 0 leads when nothing precedes the part, fragment 1
                            // otherwise.
                            if (str_Part_2 != "")
                            {
                                str_Part_2 = str_Part_2.Substring(0, str_Part_2.Length - 1);

                                if (str_Broadcast == "")
                                {
                                    str_Broadcast = str_Broadcast + Conjunctions_Level[0].Split('|')[_userInfo.Mode - 1].Split('*')[0] + str_Part_2 + "，";
                                }
                                else
                                {
                                    str_Broadcast = str_Broadcast + Conjunctions_Level[0].Split('|')[_userInfo.Mode - 1].Split('*')[1] + str_Part_2 + "，";
                                }
                            }

                            // Part 3 is the fatigue phrase. It is led by fragment 0 when it comes
                            // first, fragment 2 otherwise.
                            str_Part_3 += lst_Summary_ALL[7] != -100 ? Fatigue_2_Level[lst_Summary_ALL[7]].Split('|')[_userInfo.Mode - 1].Split('*')[1] + "，" : "";

                            if (str_Part_3 != "")
                            {
                                str_Part_3 = str_Part_3.Substring(0, str_Part_3.Length - 1);

                                if (str_Broadcast == "")
                                {
                                    str_Broadcast = str_Broadcast + Conjunctions_Level[0].Split('|')[_userInfo.Mode - 1].Split('*')[0] + str_Part_3 + "，";
                                }
                                else
                                {
                                    str_Broadcast = str_Broadcast + Conjunctions_Level[0].Split('|')[_userInfo.Mode - 1].Split('*')[2] + str_Part_3 + "，";
                                }
                            }

                            // Stores the slots after blanking, so a slot blanked this time counts
                            // as absent next time. While seven or more slots are present, a state
                            // present at every boundary is therefore spoken at every other
                            // boundary.
                            lst_Summary_ALL_Pre.Clear();
                            lst_Summary_ALL_Pre.AddRange(lst_Summary_ALL);

                            // The display text ignores the blanking. It lists every non-empty
                            // label, plus the movement label.
                            str_Display += _return.Energy_Energy_State != "" ? _return.Energy_Energy_State + "，" : "";
                            str_Display += _return.Focused_Learning_State != "" ? _return.Focused_Learning_State + "，" : "";
                            str_Display += _return.Rate_Of_Change_2 != "" ? _return.Rate_Of_Change_2 + "，" : "";
                            str_Display += _return.Emotional_Changes_State != "" ? _return.Emotional_Changes_State + "，" : "";
                            str_Display += _return.Special_1_State != "" && _return.Special_1_State != null ? _return.Special_1_State + "，" : "";
                            str_Display += _return.Special_2_State != "" && _return.Special_2_State != null ? _return.Special_2_State + "，" : "";
                            str_Display += _return.Special_3_State != "" && _return.Special_3_State != null ? _return.Special_3_State + "，" : "";
                            str_Display += _return.Fatigue_State_2 != "" ? _return.Fatigue_State_2 + "，" : "";
                            str_Display += _return.BM_State != "" ? _return.BM_State + "，" : "";

                            // The full-width comma is a single character, so removing one
                            // character drops the trailing separator.
                            if (str_Display.Length > 0)
                            {
                                str_Display = str_Display.Substring(0, str_Display.Length - 1);
                            }
                        }
                        else
                        {
                            // Ten slots in this order: Flow, Jiji, Boredom, Anxiety, Depression,
                            // ZuKang, CognitiveStress, EmotionalStress, visual fatigue, mental
                            // fatigue.
                            lst_Summary.Add(_return.Flow_State != "" ? _return.Flow_State_Level : -100);
                            lst_Summary.Add(_return.Jiji_State != "" ? _return.Jiji_State_Level : -100);
                            lst_Summary.Add(_return.Boredom_State != "" ? _return.Boredom_State_Level : -100);
                            lst_Summary.Add(_return.Anxiety_State != "" ? _return.Anxiety_State_Level : -100);
                            lst_Summary.Add(_return.Depression_State != "" ? _return.Depression_State_Level : -100);
                            lst_Summary.Add(_return.ZuKang_State != "" ? _return.ZuKang_State_Level : -100);
                            lst_Summary.Add(_return.CognitiveStress_State != "" ? _return.CognitiveStress_State_Level : -100);
                            lst_Summary.Add(_return.EmotionalStress_State != "" ? _return.EmotionalStress_State_Level : -100);
                            lst_Summary.Add(_return.VisualFatigue_State != "" ? _return.VisualFatigue_State_Level : -100);
                            lst_Summary.Add(_return.MentalFatigue_State != "" ? _return.MentalFatigue_State_Level : -100);

                            // Uses the same rule as the aggregate summary: with seven or more
                            // slots present, repeats of last time's present slots are blanked.
                            if (lst_Summary.Where(x => x != -100).Count() > 6)
                            {
                                if (lst_Summary_Pre != null)
                                {
                                    if (lst_Summary_Pre.Count > 0)
                                    {
                                        lst_Summary = ClearRepeatItem(lst_Summary, lst_Summary_Pre);
                                    }
                                }
                            }

                            //投入优先于思考、发呆、脑力
                            if (lst_Summary[0] != -100)
                            {
                                lst_Summary[1] = -100;
                                lst_Summary[2] = -100;
                                lst_Summary[6] = -100;
                            }

                            // Jiji, when kept, suppresses Boredom and CognitiveStress.
                            if (lst_Summary[1] != -100)
                            {
                                lst_Summary[2] = -100;
                                lst_Summary[6] = -100;
                            }

                            // CognitiveStress, when kept, suppresses Boredom.
                            if (lst_Summary[6] != -100)
                            {
                                lst_Summary[2] = -100;
                            }

                            // EmotionalStress suppresses ZuKang.
                            if (lst_Summary[7] != -100)
                            {
                                lst_Summary[5] = -100;
                            }

                            // Part 1 (Flow, Jiji, Boredom) is led by fragment 3.
                            str_Part_1 += lst_Summary[0] != -100 ? Flow_Level[lst_Summary[0]].Split('|')[_userInfo.Mode - 1].Split('*')[1] + "，" : "";
                            str_Part_1 += lst_Summary[1] != -100 ? Jiji_Level[lst_Summary[1]].Split('|')[_userInfo.Mode - 1].Split('*')[1] + "，" : "";
                            str_Part_1 += lst_Summary[2] != -100 ? Boredom_Level[lst_Summary[2]].Split('|')[_userInfo.Mode - 1].Split('*')[1] + "，" : "";

                            if (str_Part_1 != "")
                            {
                                str_Broadcast = str_Broadcast + Conjunctions_Level[0].Split('|')[_userInfo.Mode - 1].Split('*')[3] + str_Part_1;
                            }

                            // Part 2 (Anxiety, Depression, ZuKang) is led by fragments 3 and 4
                            // when it comes first, otherwise by fragment 4.
                            str_Part_2 += lst_Summary[3] != -100 ? Anxiety_Level[lst_Summary[3]].Split('|')[_userInfo.Mode - 1].Split('*')[1] + "，" : "";
                            str_Part_2 += lst_Summary[4] != -100 ? Depression_Level[lst_Summary[4]].Split('|')[_userInfo.Mode - 1].Split('*')[1] + "，" : "";
                            str_Part_2 += lst_Summary[5] != -100 ? ZuKang_Level[lst_Summary[5]].Split('|')[_userInfo.Mode - 1].Split('*')[1] + "，" : "";

                            if (str_Part_2 != "")
                            {
                                str_Part_2 = str_Part_2.Substring(0, str_Part_2.Length - 1);

                                if (str_Broadcast == "")
                                {
                                    str_Broadcast = str_Broadcast + Conjunctions_Level[0].Split('|')[_userInfo.Mode - 1].Split('*')[3] + Conjunctions_Level[0].Split('|')[_userInfo.Mode - 1].Split('*')[4] + str_Part_2 + "，";
                                }
                                else
                                {
                                    str_Broadcast = str_Broadcast + Conjunctions_Level[0].Split('|')[_userInfo.Mode - 1].Split('*')[4] + str_Part_2 + "，";
                                }
                            }

                            // Part 3 holds the stress phrases followed by the fatigue phrases. It
                            // is led by fragments 3 and 4 when it comes first, otherwise by
                            // fragment 5.
                            str_Part_3 += lst_Summary[6] != -100 ? CognitiveStress_Level[lst_Summary[6]].Split('|')[_userInfo.Mode - 1].Split('*')[1] + "，" : "";
                            str_Part_3 += lst_Summary[7] != -100 ? EmotionalStress_Level[lst_Summary[7]].Split('|')[_userInfo.Mode - 1].Split('*')[1] + "，" : "";

                            string str_Visual = "";
                            string str_Mental = "";

                            str_Visual = lst_Summary[8] != -100 ? VisualFatigue_Level[lst_Summary[8]].Split('|')[_userInfo.Mode - 1].Split('*')[1] + "，" : "";
                            str_Mental = lst_Summary[9] != -100 ? MentalFatigue_Level[lst_Summary[9]].Split('|')[_userInfo.Mode - 1].Split('*')[1] + "，" : "";

                            if (str_Visual != "" && str_Mental != "")
                            {
                                // When both fatigue phrases are present, the last three characters
                                // of the visual one are removed: its comma plus its final two
                                // characters. Fragment 5 and the mental phrase follow. The visual
                                // phrase therefore needs at least two characters.
                                str_Part_3 = str_Part_3 + str_Visual.Substring(0, str_Visual.Length - 3) + Conjunctions_Level[0].Split('|')[_userInfo.Mode - 1].Split('*')[5] + str_Mental;
                            }
                            else
                            {
                                str_Part_3 += str_Visual;
                                str_Part_3 += str_Mental;
                            }

                            if (str_Part_3 != "")
                            {
                                str_Part_3 = str_Part_3.Substring(0, str_Part_3.Length - 1);

                                if (str_Broadcast == "")
                                {
                                    str_Broadcast = str_Broadcast + Conjunctions_Level[0].Split('|')[_userInfo.Mode - 1].Split('*')[3] + Conjunctions_Level[0].Split('|')[_userInfo.Mode - 1].Split('*')[4] + str_Part_3 + "，";
                                }
                                else
                                {
                                    str_Broadcast = str_Broadcast + Conjunctions_Level[0].Split('|')[_userInfo.Mode - 1].Split('*')[5] + str_Part_3 + "，";
                                }
                            }

                            // Stored after both the precedence rules and the blanking.
                            lst_Summary_Pre.Clear();
                            lst_Summary_Pre.AddRange(lst_Summary);

                            // When Flow, Jiji or CognitiveStress survived, the Boredom label is
                            // also removed from _return, so the display below and any handler will
                            // not see it.
                            if (lst_Summary[0] != -100 || lst_Summary[1] != -100 || lst_Summary[6] != -100)
                            {
                                _return.Boredom_State = "";
                                _return.Boredom_State_Level = 0;
                            }

                            // Lists the current labels, with the Boredom label possibly removed
                            // above.
                            str_Display += _return.Flow_State != "" ? _return.Flow_State + "，" : "";
                            str_Display += _return.Jiji_State != "" ? _return.Jiji_State + "，" : "";
                            str_Display += _return.Boredom_State != "" ? _return.Boredom_State + "，" : "";
                            str_Display += _return.Anxiety_State != "" ? _return.Anxiety_State + "，" : "";
                            str_Display += _return.Depression_State != "" ? _return.Depression_State + "，" : "";
                            str_Display += _return.ZuKang_State != "" ? _return.ZuKang_State + "，" : "";
                            str_Display += _return.CognitiveStress_State != "" ? _return.CognitiveStress_State + "，" : "";
                            str_Display += _return.EmotionalStress_State != "" ? _return.EmotionalStress_State + "，" : "";
                            str_Display += _return.VisualFatigue_State != "" ? _return.VisualFatigue_State + "，" : "";
                            str_Display += _return.MentalFatigue_State != "" ? _return.MentalFatigue_State + "，" : "";

                            if (str_Display.Length > 0)
                            {
                                str_Display = str_Display.Substring(0, str_Display.Length - 1);
                            }
                        }

                        // Every part ends with a comma, so one character is trimmed.
                        if (str_Broadcast.Length > 0)
                        {
                            str_Broadcast = str_Broadcast.Substring(0, str_Broadcast.Length - 1);
                        }

                        // Reached on both summary paths, replacing the previous summary.
                        _return.Summary_Broadcast = str_Broadcast;
                        _return.Summary_Display = str_Display;
                    }

                    #endregion
                }

                // Also reached for dropped HR samples, so the event still fires with only the
                // summary updated.
                return true;
            }
            catch (Exception)
            {
                // No event is raised for this pass, and _return may be left partly updated.
                return false;
            }
        }

        #region 手部动作计算

        /// <summary>
        /// 手部动作计算
        /// </summary>
        /// <returns></returns>
        private int Hand_Movements(List<double> lst_Hand_BM = null)
        {
            // Splits the movement values into runs of equal values, then classifies the runs. Runs
            // of 200 and 100 of length 2 to 20 are marked as bursts; quiet runs of 0 lasting 20 to
            // 40 or more than 40 are marked 1 or 2. The result is 1 to 6. The list is consumed,
            // and a null argument throws at the first Add.
            int Int_BM_Level = 0;

            double int_Hand_BM_Now = 0;
            double double_Time = 0;
            int int_Start = 0;
            int int_End = 0;

            List<HandData> lst = new List<HandData>();

            HandData data = new HandData();

            // A sentinel that differs from every value, so FindIndex can locate the end of the
            // final real run. The sentinel's own run is never recorded.
            lst_Hand_BM.Add(1000);

            int_Hand_BM_Now = lst_Hand_BM[0];

            //按连续相同状态分段
            do
            {
                // Only the sentinel is left, which ends the loop. An empty input reaches this
                // point at once, produces no runs, and ends at level 1.
                if (lst_Hand_BM.Count == 1)
                {
                    lst_Hand_BM.Clear();
                }
                else
                {
                    // The head of the list always equals the current value, so int_Start is 0 and
                    // int_End is the run length. Example: [0, 0, 0, 100, 100, 1000] yields a run
                    // of status 0 with time 3.
                    int_Start = lst_Hand_BM.FindIndex(x => x == int_Hand_BM_Now);
                    int_End = lst_Hand_BM.FindIndex(x => x != int_Hand_BM_Now);

                    double_Time = int_End - int_Start;

                    data = new HandData();

                    data.status = int_Hand_BM_Now;

                    data.time = double_Time;

                    lst.Add(data);

                    // Removes the run, so the next value starts the next run.
                    lst_Hand_BM.RemoveRange(0, int_End);

                    int_Hand_BM_Now = lst_Hand_BM[0];
                }
            } while (lst_Hand_BM.Count > 0);


            List<int> lst_temp = new List<int>();

            // A run of 200 longer than 20 gives level 5 and stops the scan. A 100 run longer than
            // 20 sets 4 but the scan continues, so a later long 200 run still raises the level to
            // 5. Runs of length 1 and other values mark nothing.
            for (int j = 0; j < lst.Count; j++)
            {
                //状态为200且持续超过20，判断为连续大动作
                if ((lst[j].status == 200 && lst[j].time > 20))
                {
                    Int_BM_Level = 5;

                    break;
                }
                else if (lst[j].status == 200 && lst[j].time >= 2 && (lst[j].status == 200 && lst[j].time <= 20))
                {
                    lst_temp.Add(200);
                }


                //状态为100且持续超过20，判断为连续中等动作
                if (lst[j].status == 100 && lst[j].time > 20)
                {
                    Int_BM_Level = 4;
                }
                else if (lst[j].status == 100 && lst[j].time >= 2 && (lst[j].status == 100 && lst[j].time <= 20))
                {
                    lst_temp.Add(100);
                }


                //状态为0且持续20-40
                if ((lst[j].status == 0 && lst[j].time >= 20 && (lst[j].status == 0 && lst[j].time <= 40)))
                {
                    // A quiet run of 20 to 40 is marked 1, and a quiet run longer than 40 is
                    // marked 2.
                    lst_temp.Add(1);
                }

                //状态为0且持续超过40
                if ((lst[j].status == 0 && lst[j].time > 40))
                {
                    lst_temp.Add(2);
                }

            }

            // Example: runs 200×5, 0×30, 200×3, 100×4, 0×10, 100×3, 200×2, 100×2 mark three 200
            // bursts, three 100 bursts and one quiet 1. The sum is 6 and 200 >= 100, with at most
            // one medium quiet run and no long one, so the level is 3.
            if (Int_BM_Level != 5 && Int_BM_Level != 4)
            {
                if (lst_temp.Count == 0)
                {
                    Int_BM_Level = 1;
                }


                int int_200 = 0;
                int int_100 = 0;
                int int_1 = 0;
                int int_2 = 0;
                int int_sum = 0;

                int_200 = lst_temp.Where(x => x == 200).Count();
                int_100 = lst_temp.Where(x => x == 100).Count();
                int_1 = lst_temp.Where(x => x == 1).Count();
                int_2 = lst_temp.Where(x => x == 2).Count();

                int_sum = int_200 + int_100;

                // More than five bursts: a majority of 200 (ties included) gives 5 above ten
                // bursts. At six to ten bursts it gives 3 when quiet is brief, meaning at most one
                // 20–40 run and none longer, and 5 otherwise. A majority of 100 gives 4 or 2 under
                // the same tests.
                if (int_sum > 5)
                {    
                    if (int_200 >= int_100)
                    {
                        if (int_sum > 10)
                        {   
                            Int_BM_Level = 5;
                        }
                        else
                        {
                            if (int_1 <= 1 && int_2 == 0)
                            {   
                                Int_BM_Level = 3;
                            }
                            else
                            {
                                
                                Int_BM_Level = 5;
                            }
                        }
                    }
                    else
                    {
                        if (int_sum > 10)
                        {
                            Int_BM_Level = 4;
                        }
                        else
                        {
                            if (int_1 <= 1 && int_2 == 0)
                            {                               
                                Int_BM_Level = 2;
                            }

                            else
                            {                               
                                Int_BM_Level = 4;
                            }
                        }
                    }
                }
                //偶发动作
                else if (int_sum > 0 && int_sum <= 5)
                {                 
                    // One to five bursts give the occasional-movement level.
                    Int_BM_Level = 6;
                }
                //安静无动作
                else
                {
                    // No bursts at all gives level 1, whatever quiet runs were seen.
                    Int_BM_Level = 1;
                }
            }


            return Int_BM_Level;
        }

        #endregion

        #region 辅助方法

        #region 清除连续三次
        /// <summary>
        /// 清除与上一次相同的项
        /// </summary>
        private List<int> ClearRepeatItem(List<int> NowList, List<int> PreList)
        {
            // Sets every slot that is present (not -100) in both lists to -100, whether or not the
            // levels match. It changes NowList in place and returns it, and PreList must be at
            // least as long. Example: now [2, 3, 1] and previous [2, -100, 0] give [-100, 3,
            // -100].
            int i = 0;

            for (i = 0; i < NowList.Count; i++)
            {
                if (NowList[i] != -100)
                {
                    if (PreList[i] != -100)
                    {
                        NowList[i] = -100;
                    }
                }
            }
            return NowList;
        }

        #endregion

        #endregion

        #endregion
    }
}
