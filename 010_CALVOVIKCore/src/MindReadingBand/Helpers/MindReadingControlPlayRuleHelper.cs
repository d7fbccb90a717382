/*
 * Turns each StateAssessment result into display and audio updates. It collects the non-empty
 * state strings for a doughnut chart and, at whole-minute marks, maps the body-movement level. It
 * then picks the spoken summary, spacing out repeated disconnection or abnormal-data messages and
 * appending a low-oxygen warning, queues that summary on AudioHelper and raises RuleChanged. The
 * constructor subscribes to State_Event at once, but the lists are created only in Start, so Start
 * must run before the first assessment result. Start and Stop also handle position ticks and queue
 * an opening or closing message in the view model's language.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZennoRia.Helpers;
using BRARENEX.Bracelet.State;
using static BRARENEX.Bracelet.State.StateParameter;
using SelreLix.MindBody.Core;
using SelreLix.MindBody.MindReading.ViewModel;
using CALVOVIK.Core.ViewModels;

namespace MindReadingBand.Helpers
{
    /// <summary>
    /// 脑电波状态播报策划工具
    /// </summary>
    public class MindReadingControlPlayRuleHelper
    {
        private CALVOVIKViewModel _calvovikViewModel;
        private IProcessController _processController;
        private List<string> _doughnutStringCollection;
        private List<string> _audioCollection;
        /// <summary>
        /// Holds the last position whose seconds were a multiple of ten. It starts at zero, which
        /// also counts as a whole minute.
        /// </summary>
        private TimeSpan _position = TimeSpan.Zero;

        /// <summary>
        /// 血氧集合
        /// </summary>
        private List<double> _oxygenCollection = new List<double>();

        /// <summary>
        /// Raised once for every assessment result, whether normal or not.
        /// </summary>
        internal event EventHandler<RuleChangedEventArgs> RuleChanged;
        internal MindReadingControlPlayRuleHelper(CALVOVIKViewModel calvovikViewModel)
        {
            _calvovikViewModel = calvovikViewModel;
            // Subscribed here, before Start, so results arriving before Start find null lists.
            calvovikViewModel.StateAssessment.State_Event += StateAssessment_State_Event;
            _processController = calvovikViewModel.ProcessController;
        }

        private void _processController_PositionChanged(object sender, ProcessPositionChangedEventArgs e)
        {
            // 手环上传数据时使用
            if (e.Position.Seconds % 10 == 0)
            {
                // The value stays until the next ten-second mark, so every result in between sees
                // the same position.
                _position = e.Position;
            }
        }

        /// <summary>
        /// 手环数据不正常播报时的信号异常计数器
        /// </summary>
        private int signalErrorCount = 0;

        /// <summary>
        /// 手环错误播报间隔
        /// </summary>
        private const int BROADCAST_INTERVAL = 6;

        /// <summary>
        /// 信号异常播报，最大连续不播报数量
        /// </summary>
        private const int MAX_DISCONNECT_COUNT = 3;


        /// <summary>
        /// 处理状态机返回值
        /// </summary>
        /// <param name="_return"></param>
        private void StateAssessment_State_Event(Output_State _return)
        {
            // The same two list instances are cleared and refilled on every result, and the
            // doughnut list is the one handed to subscribers. A subscriber holding it will see it
            // change on the next result.
            _doughnutStringCollection.Clear();
            _audioCollection.Clear();

            BMStateChangedEventArgs bmStateChangedEventArgs = null;
            // A result counts as an error when the summary is the disconnection or abnormal-data
            // text, matched exactly in Chinese or case-insensitively in English.
            var isExcep = _return.Summary_Broadcast == "连接断开"
                          || _return.Summary_Broadcast.ToLower() == "disconnection"
                          || (_return.Summary_Broadcast == "数据异常" || _return.Summary_Broadcast.ToLower() == "abnormal data");
            if (!isExcep)
            {
                // Oxygen is sampled only on normal results, and this list is never cleared, so the
                // later average covers every normal result since construction.
                _oxygenCollection.Add(_calvovikViewModel.InnerModel.BloodOxygen);

                // Strings are added in this fixed order; null or empty states are skipped and
                // duplicates kept.
                AddDoughnutStringCollection(_return.Flow_State);
                AddDoughnutStringCollection(_return.Jiji_State);
                AddDoughnutStringCollection(_return.Boredom_State);
                AddDoughnutStringCollection(_return.Anxiety_State);
                AddDoughnutStringCollection(_return.Depression_State);
                AddDoughnutStringCollection(_return.ZuKang_State);
                AddDoughnutStringCollection(_return.CognitiveStress_State);
                AddDoughnutStringCollection(_return.EmotionalStress_State);
                AddDoughnutStringCollection(_return.VisualFatigue_State);
                AddDoughnutStringCollection(_return.MentalFatigue_State);

                // Body-movement arguments are built only at a whole-minute mark. Levels 2 and 4
                // give Middle, 3 and 5 give High, and 4 and 5 are marked persistent. Any other
                // level leaves the defaults, and outside a minute mark the value stays null.
                if (_position.Seconds == 0)
                {
                    bmStateChangedEventArgs = new BMStateChangedEventArgs();
                    // 不是连接断开
                    switch (_return.BM_State_Level)
                    {
                        case 2:
                            bmStateChangedEventArgs.State = "Middle";
                            break;
                        case 3:
                            bmStateChangedEventArgs.State = "High";
                            break;
                        case 4:
                            bmStateChangedEventArgs.State = "Middle";
                            bmStateChangedEventArgs.IsPersisten = true;
                            break;
                        case 5:
                            bmStateChangedEventArgs.State = "High";
                            bmStateChangedEventArgs.IsPersisten = true;
                            break;
                        default:
                            break;
                    }
                }
            }

            // 判断状态栏播放播报消息
            var stateBroadcast = _return.Summary_Broadcast;
            if (isExcep)
            {
                // With three silent-free repeats and an interval of six, consecutive errors 1 to 3
                // are spoken, 4 to 8 are silenced, 9 is spoken because 9 - 3 = 6, 10 to 14 are
                // silenced, 15 is spoken, and so on.
                signalErrorCount++;

                // 当始终读取不到数据时，间隔播报
                if (signalErrorCount > MAX_DISCONNECT_COUNT && (signalErrorCount - MAX_DISCONNECT_COUNT) % BROADCAST_INTERVAL != 0)
                {
                    // Silencing is done by emptying the text. RuleChanged is still raised.
                    stateBroadcast = string.Empty;
                }
            }
            else
            {
                // Any normal result resets the run of errors, so the next error is spoken again.
                signalErrorCount = 0;

                // 如果已运行3分钟以上且血氧平均值不高于94，则播报。
                if (_position.Seconds == 0 && _position.TotalMinutes >= 3)
                {
                    // The average includes 94 itself, so samples 95, 93 and 94 give 94 and trigger
                    // the warning. The warning is in English for ENG and in Chinese for any other
                    // language.
                    if (_oxygenCollection.Count > 0 && _oxygenCollection.Average() <= 94d)
                    {
                        // 播报氧气消耗播报
                        var message = "";
                        switch (_calvovikViewModel.Language)
                        {
                            case CALVOVIK.Core.Enums.Language.ENG:
                                message = "Insufficient oxygen supply to the brain.";
                                break;
                            default:
                                message = "大脑供氧不足";
                                break;
                        }
                        if (String.IsNullOrEmpty(stateBroadcast))
                        {
                            stateBroadcast = message;
                        }
                        else
                        {
                            // The warning is appended to an existing summary after a full-width
                            // comma.
                            stateBroadcast = stateBroadcast + "，" + message;
                        }
                    }
                }
            }

            // The summary, possibly empty, is queued for playback before subscribers are notified.
            AudioHelper.Instance.AddAudioCollection(new List<string>(), stateBroadcast);
            // BMStateChangedEventArgs is null unless a whole-minute mark built it.
            RuleChanged?.Invoke(this, new RuleChangedEventArgs
            {
                Summary_Display = _return.Summary_Display,
                DoughnutStringCollection = _doughnutStringCollection,
                AudioCollection = stateBroadcast,
                BMStateChangedEventArgs = bmStateChangedEventArgs,
                Output_State = _return
            });
        }

        public void Start()
        {
            // The lists are created here and not in the constructor, so each Start replaces them.
            _doughnutStringCollection = new List<string>();
            _audioCollection = new List<string>();
            // Each Start adds one more position subscription, and Stop removes one.
            _processController.PositionChanged += _processController_PositionChanged;

            // 播报
            String msg = null;
            switch (_calvovikViewModel.Language)
            {
                case CALVOVIK.Core.Enums.Language.ENG:
                    msg = "Now we will start the dynamic assessment of the physical and mental state in the state mode, and the base value collection is about two to three minutes.";
                    break;
                default:
                    msg = "现在开始状态模式下身心状态动态评估，基值采集大约2到3分钟。";
                    break;
            }
            AudioHelper.Instance.AddAudioCollection(new List<string>(), msg);
        }

        /// <summary>
        /// 添加圆环字符串集合
        /// </summary>
        protected void AddDoughnutStringCollection(string str)
        {
            // Null and empty strings are skipped, but duplicates are kept.
            if (!String.IsNullOrEmpty(str))
            {
                _doughnutStringCollection.Add(str);
            }
        }

        public void Stop()
        {
            _processController.PositionChanged -= _processController_PositionChanged;

            // 播报
            String msg = "";
            switch (_calvovikViewModel.Language)
            {
                case CALVOVIK.Core.Enums.Language.ENG:
                    msg = "The physical and mental state assessment of the state model is over, wish you a happy life.";
                    break;
                default:
                    msg = "本次状态模式身心状态评估结束，祝您生活愉快。";
                    break;
            }
            AudioHelper.Instance.AddAudioCollection(new List<string>(), msg);
        }

        /// <summary>
        /// 当字符串不为空且不与已有项重复时，添加至圆环集合
        /// </summary>
        protected void AppendDoughnutString(string str)
        {
            if (String.IsNullOrEmpty(str))
                return;

            // Unlike AddDoughnutStringCollection, a string already in the list is not added again.
            if (_doughnutStringCollection.Contains(str))
                return;

            _doughnutStringCollection.Add(str);
        }
    }

    /// <summary>
    /// Defaults to an empty State and a non-persistent flag. The helper fills these only for
    /// body-movement levels 2 to 5.
    /// </summary>
    internal class BMStateChangedEventArgs : EventArgs
    {
        public string State { get; set; }
        public bool IsPersisten { get; set; }
        public BMStateChangedEventArgs()
        {
            State = string.Empty;
            IsPersisten = false;
        }
    }

    internal class RuleChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 显示播报摘要
        /// </summary>
        public string Summary_Display { get; set; }

        /// <summary>
        /// 需要更新圆环图的字符串集合
        /// </summary>
        public List<string> DoughnutStringCollection { get; set; }

        /// <summary>
        /// 播报摘要
        /// </summary>
        public string AudioCollection { get; set; }

        /// <summary>
        /// （上次脑力记忆状态不是高）脑力记忆状态
        /// </summary>
        public BMStateChangedEventArgs BMStateChangedEventArgs { get; set; }

        /// <summary>
        /// The raw assessment output, so subscribers can read fields this helper does not map.
        /// </summary>
        public BRARENEX.Bracelet.State.StateParameter.Output_State Output_State { get; set; }
    }
}
