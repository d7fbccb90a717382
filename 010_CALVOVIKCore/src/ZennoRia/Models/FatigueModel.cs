/*
 * Holds many nullable sbyte scores, most paired with an int count, and tells listeners when they
 * change. Nearly all properties store through SetProperty, which raises change notification; the
 * last six in the merged region are plain auto-properties that raise none. Clear returns every
 * score to null and every count to 0, while Start and Stop only flip IsStarted and leave the
 * values alone.
 */
using SelreLix.Core.Mvvm;
using SelreLix.MindBody.Core;

namespace ZennoRia.Models
{
    /// <summary>
    /// 疲劳度、得分对比数据
    /// </summary>
    public class FatigueModel : NotifyPropertyChanged, IMindBodyModel
    {
        /// <summary>
        /// Changed only by Start and Stop; Clear leaves it as it is, so clearing a started model
        /// keeps it started.
        /// </summary>
        public bool IsStarted { get; protected set; }

        #region 赋值区
        /// <summary>
        /// Null means no value yet; otherwise the score fits the sbyte range of -128 to 127.
        /// </summary>
        sbyte? _mentalFatigue;
        public sbyte? MentalFatigue
        {
            get { return _mentalFatigue; }
            set
            {
                // The return value of SetProperty is ignored; no other property depends on this
                // one.
                SetProperty(ref _mentalFatigue, value);
            }
        }

        sbyte? _visualFatigue;
        /// <summary>
        /// Independent of MentalFatigue; neither setter touches the other field.
        /// </summary>
        public sbyte? VisualFatigue
        {
            get { return _visualFatigue; }
            set
            {
                SetProperty(ref _visualFatigue, value);
            }
        }

        #region 与睡眠产品合并
        /// <summary>
        /// From here scores come with an int count stored beside them; a score and its count are
        /// separate properties and setting one never changes the other.
        /// </summary>
        sbyte? lowAnxiety;
        public sbyte? LowAnxiety
        {
            get { return lowAnxiety; }
            set
            {
                SetProperty(ref lowAnxiety, value);
            }
        }

        /// <summary>
        /// Being an int it cannot be null, so an unset count reads 0 and Clear sets it back to 0.
        /// </summary>
        int lowAnxietyCount;
        public int LowAnxietyCount
        {
            get { return lowAnxietyCount; }
            set
            {
                SetProperty(ref lowAnxietyCount, value);
            }
        }

        /// <summary>
        /// Separate from Depression and MidDepression; each is set and cleared on its own.
        /// </summary>
        sbyte? lowDepression;
        public sbyte? LowDepression
        {
            get { return lowDepression; }
            set
            {
                SetProperty(ref lowDepression, value);
            }
        }

        int lowDepressionCount;
        public int LowDepressionCount
        {
            get { return lowDepressionCount; }
            set
            {
                SetProperty(ref lowDepressionCount, value);
            }
        }

        /// <summary>
        /// Anxiety and LowAnxiety are distinct values; assigning one leaves the other as it was.
        /// </summary>
        sbyte? anxiety;
        public sbyte? Anxiety
        {
            get { return anxiety; }
            set
            {
                SetProperty(ref anxiety, value);
            }
        }

        sbyte? depression;
        public sbyte? Depression
        {
            get { return depression; }
            set
            {
                SetProperty(ref depression, value);
            }
        }

        /// <summary>
        /// Linked to Anxiety only by name; nothing in the class keeps a count in step with its
        /// score.
        /// </summary>
        int anxietyCount;
        public int AnxietyCount
        {
            get { return anxietyCount; }
            set
            {
                SetProperty(ref anxietyCount, value);
            }
        }

        int depressionCount;
        public int DepressionCount
        {
            get { return depressionCount; }
            set
            {
                SetProperty(ref depressionCount, value);
            }
        }

        /// <summary>
        /// The two diabetes scores are separate fields, each with its own count below it.
        /// </summary>
        sbyte? diabetesType1;
        public sbyte? DiabetesType1
        {
            get { return diabetesType1; }
            set
            {
                SetProperty(ref diabetesType1, value);
            }
        }

        int diabetesType1Count;
        public int DiabetesType1Count
        {
            get { return diabetesType1Count; }
            set
            {
                SetProperty(ref diabetesType1Count, value);
            }
        }

        sbyte? diabetesType2;
        public sbyte? DiabetesType2
        {
            get { return diabetesType2; }
            set
            {
                SetProperty(ref diabetesType2, value);
            }
        }

        int diabetesType2Count;
        public int DiabetesType2Count
        {
            get { return diabetesType2Count; }
            set
            {
                SetProperty(ref diabetesType2Count, value);
            }
        }

        /// <summary>
        /// CoronaryDisease, Angina and CoronaryAtherosclerosis are stored separately; none is
        /// derived from another.
        /// </summary>
        sbyte? coronaryDisease;
        public sbyte? CoronaryDisease
        {
            get { return coronaryDisease; }
            set
            {
                SetProperty(ref coronaryDisease, value);
            }
        }

        int coronaryDiseaseCount;
        public int CoronaryDiseaseCount
        {
            get { return coronaryDiseaseCount; }
            set
            {
                SetProperty(ref coronaryDiseaseCount, value);
            }
        }

        sbyte? stroke;
        public sbyte? Stroke
        {
            get { return stroke; }
            set
            {
                SetProperty(ref stroke, value);
            }
        }

        int strokeCount;
        public int StrokeCount
        {
            get { return strokeCount; }
            set
            {
                SetProperty(ref strokeCount, value);
            }
        }

        sbyte? angina;
        public sbyte? Angina
        {
            get { return angina; }
            set
            {
                SetProperty(ref angina, value);
            }
        }

        int anginaCount;
        public int AnginaCount
        {
            get { return anginaCount; }
            set
            {
                SetProperty(ref anginaCount, value);
            }
        }

        sbyte? coronaryAtherosclerosis;
        public sbyte? CoronaryAtherosclerosis
        {
            get { return coronaryAtherosclerosis; }
            set
            {
                SetProperty(ref coronaryAtherosclerosis, value);
            }
        }

        int coronaryAtherosclerosisCount;
        public int CoronaryAtherosclerosisCount
        {
            get { return coronaryAtherosclerosisCount; }
            set
            {
                SetProperty(ref coronaryAtherosclerosisCount, value);
            }
        }

        /// <summary>
        /// The low and plain stress scores are separate fields, so both may hold values at once.
        /// </summary>
        sbyte? lowEmotionalStress;
        public sbyte? LowEmotionalStress
        {
            get { return lowEmotionalStress; }
            set
            {
                SetProperty(ref lowEmotionalStress, value);
            }
        }

        int lowEmotionalStressCount;
        public int LowEmotionalStressCount
        {
            get { return lowEmotionalStressCount; }
            set
            {
                SetProperty(ref lowEmotionalStressCount, value);
            }
        }

        sbyte? emotionalStress;
        public sbyte? EmotionalStress
        {
            get { return emotionalStress; }
            set
            {
                SetProperty(ref emotionalStress, value);
            }
        }

        int emotionalStressCount;
        public int EmotionalStressCount
        {
            get { return emotionalStressCount; }
            set
            {
                SetProperty(ref emotionalStressCount, value);
            }
        }

        /// <summary>
        /// Stored the same way as the emotional stress pair, with a separate count for each score.
        /// </summary>
        sbyte? lowCognitiveStress;
        public sbyte? LowCognitiveStress
        {
            get { return lowCognitiveStress; }
            set
            {
                SetProperty(ref lowCognitiveStress, value);
            }
        }

        int lowCognitiveStressCount;
        public int LowCognitiveStressCount
        {
            get { return lowCognitiveStressCount; }
            set
            {
                SetProperty(ref lowCognitiveStressCount, value);
            }
        }

        sbyte? cognitiveStress;
        public sbyte? CognitiveStress
        {
            get { return cognitiveStress; }
            set
            {
                SetProperty(ref cognitiveStress, value);
            }
        }

        int cognitiveStressCount;
        public int CognitiveStressCount
        {
            get { return cognitiveStressCount; }
            set
            {
                SetProperty(ref cognitiveStressCount, value);
            }
        }

        /// <summary>
        /// Like the other scores, it stays null until a caller assigns it.
        /// </summary>
        sbyte? suddenCardiacDeath;
        public sbyte? SuddenCardiacDeath
        {
            get { return suddenCardiacDeath; }
            set
            {
                SetProperty(ref suddenCardiacDeath, value);
            }
        }

        int suddenCardiacDeathCount;
        public int SuddenCardiacDeathCount
        {
            get { return suddenCardiacDeathCount; }
            set
            {
                SetProperty(ref suddenCardiacDeathCount, value);
            }
        }

        sbyte? childrenEpilepsy;
        public sbyte? ChildrenEpilepsy
        {
            get { return childrenEpilepsy; }
            set
            {
                SetProperty(ref childrenEpilepsy, value);
            }
        }

        int childrenEpilepsyCount;
        public int ChildrenEpilepsyCount
        {
            get { return childrenEpilepsyCount; }
            set
            {
                SetProperty(ref childrenEpilepsyCount, value);
            }
        }

        sbyte? heroinAddiction;
        public sbyte? HeroinAddiction
        {
            get { return heroinAddiction; }
            set
            {
                SetProperty(ref heroinAddiction, value);
            }
        }

        int heroinAddictionCount;
        public int HeroinAddictionCount
        {
            get { return heroinAddictionCount; }
            set
            {
                SetProperty(ref heroinAddictionCount, value);
            }
        }

        /// <summary>
        /// Any sbyte, including negative values, is accepted; the setter performs no range check.
        /// </summary>
        sbyte? essentialHypertension;
        public sbyte? EssentialHypertension
        {
            get { return essentialHypertension; }
            set
            {
                SetProperty(ref essentialHypertension, value);
            }
        }

        int essentialHypertensionCount;
        public int EssentialHypertensionCount
        {
            get { return essentialHypertensionCount; }
            set
            {
                SetProperty(ref essentialHypertensionCount, value);
            }
        }

        sbyte? heartFailure;
        public sbyte? HeartFailure
        {
            get { return heartFailure; }
            set
            {
                SetProperty(ref heartFailure, value);
            }
        }

        int heartFailureCount;
        public int HeartFailureCount
        {
            get { return heartFailureCount; }
            set
            {
                SetProperty(ref heartFailureCount, value);
            }
        }

        /// <summary>
        /// The last score that notifies on change; the properties after it are auto-properties.
        /// </summary>
        sbyte? erectileDysfunction;
        public sbyte? ErectileDysfunction
        {
            get { return erectileDysfunction; }
            set
            {
                SetProperty(ref erectileDysfunction, value);
            }
        }

        int erectileDysfunctionCount;
        public int ErectileDysfunctionCount
        {
            get { return erectileDysfunctionCount; }
            set
            {
                SetProperty(ref erectileDysfunctionCount, value);
            }
        }

        /// <summary>
        /// 神经质
        /// </summary>
        public sbyte? Neuroticism { get; set; }
        /// <summary>
        /// D型人格
        /// </summary>
        public sbyte? TypeD { get; set; }
        /// <summary>
        /// 忧郁
        /// </summary>
        public sbyte? MidDepression { get; set; }
        /// <summary>
        /// 焦虑特质 
        /// </summary>
        public sbyte? AnxietyTrait { get; set; }
        /// <summary>
        /// 无聊
        /// </summary>
        public sbyte? Boredom { get; set; }
        /// <summary>
        /// 心流
        /// </summary>
        public sbyte? Flow { get; set; }
        #endregion
        #endregion

        #region 接口实现
        /// <summary>
        /// Resets values only; listeners are notified for the SetProperty-backed properties that
        /// actually change, and the six auto-properties change silently.
        /// </summary>
        public void Clear()
        {
            // The chained assignment hands null to each setter from right to left, so every
            // nullable score ends up null.
            MentalFatigue = VisualFatigue
            = Anxiety = LowAnxiety = Depression = MidDepression = LowDepression = DiabetesType1 = DiabetesType2 = CoronaryDisease = Stroke = Angina = CoronaryAtherosclerosis = EmotionalStress = LowEmotionalStress = CognitiveStress = LowCognitiveStress = SuddenCardiacDeath = HeroinAddiction = EssentialHypertension = HeartFailure = ChildrenEpilepsy = ErectileDysfunction = Neuroticism = TypeD = MidDepression = AnxietyTrait = Boredom = Flow = null;

            // Every count goes to 0, covering all twenty count properties declared above.
            AnxietyCount = LowAnxietyCount = DepressionCount = LowDepressionCount = DiabetesType1Count = DiabetesType2Count = CoronaryDiseaseCount = StrokeCount = AnginaCount = CoronaryAtherosclerosisCount = EmotionalStressCount = LowEmotionalStressCount = CognitiveStressCount = LowCognitiveStressCount = SuddenCardiacDeathCount = ChildrenEpilepsyCount = HeroinAddictionCount = EssentialHypertensionCount = HeartFailureCount = ErectileDysfunctionCount = 0;
        }

        public void Start()
        {
            // Only the flag changes; no score or count is reset, so call Clear first for a fresh
            // run.
            IsStarted = true;
        }

        public void Stop()
        {
            IsStarted = false;
        }
        #endregion
    }
}
