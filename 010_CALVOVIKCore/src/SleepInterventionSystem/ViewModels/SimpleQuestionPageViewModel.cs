/*
 * Holds a fixed four-question insomnia questionnaire for binding: SimpleQuestionPageViewModel
 * builds the questions in its field initializer, each SimpleQuestion pairs a title with its
 * SimpleAnswer choices, and each answer tracks selection and optional free text with change
 * notification.
 */
using SelreLix.Core.Mvvm;
using Prism.Mvvm;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace SleepInterventionSystem.ViewModels
{
    public class SimpleQuestionPageViewModel : BindableBase
    {
        public ICommand CompleteCommand { get; }

        /// <summary>
        /// Answer ids restart at 1 in every question, so an id identifies a choice only together
        /// with its question; only the fifth answer of question 2 (其他, other) asks for text input.
        /// </summary>
        public List<SimpleQuestion> QuestionCollection = new List<SimpleQuestion>()
        {
            new SimpleQuestion("1.你失眠的频度是",new List<SimpleAnswer>()
            {
                new SimpleAnswer(1,"偶尔"),
                new SimpleAnswer(2,"有时"),
                new SimpleAnswer(3,"经常"),
                new SimpleAnswer(4,"严重")}),
            new SimpleQuestion("2.形成的原因是",new List<SimpleAnswer>()
            {
                new SimpleAnswer(1,"躯体疾病，慢性疾病"),
                new SimpleAnswer(2,"工作压力大，紧张"),
                new SimpleAnswer(3,"晚睡或有影响睡眠的不良习惯"),
                new SimpleAnswer(4,"噪音、光亮、床铺等睡眠环境因素"),
                new SimpleAnswer(5,"其他",true)
            }),
            new SimpleQuestion("3.你的年龄段是",new List<SimpleAnswer>()
            {
                new SimpleAnswer(1,"30岁以下"),
                new SimpleAnswer(2,"30-50岁"),
                new SimpleAnswer(3,"50-70岁"),
                new SimpleAnswer(4,"70岁以上")}),
            new SimpleQuestion("4.睡眠的表现形式为",new List<SimpleAnswer>()
            {
                new SimpleAnswer(1,"入睡困难"),
                new SimpleAnswer(2,"睡眠时间短"),
                new SimpleAnswer(3,"二次入睡困难"),
                new SimpleAnswer(4,"多梦，睡眠浅")})
        };

        public SimpleQuestionPageViewModel()
        {
            CompleteCommand = new Command(() => {

            });

        }
    }

    public class SimpleQuestion
    {
        public string Title { get; set; }
        public List<SimpleAnswer> AnswerCollection { get; set; }

        public SimpleQuestion(string title, List<SimpleAnswer> answerCollection)
        {
            Title = title;
            AnswerCollection = answerCollection;
        }
    }

    /// <summary>
    /// Id and Content are fixed at construction without notification, while IsSelected and
    /// InputText raise change events through SetProperty so the view can update.
    /// </summary>
    public class SimpleAnswer : NotifyPropertyChanged
    {
        public int Id { get; set; }
        /// <summary>
        /// Typed as object, so any display value can be supplied; every answer here passes a
        /// string.
        /// </summary>
        public object Content { get; set; }
        public bool NeedInput { get; set; }

        string _inputText;
        public string InputText
        {
            get => _inputText;
            set => SetProperty(ref _inputText, value);
        }

        bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }


        public SimpleAnswer(int id,object content)
        {
            Id = id;
            Content = content;
        }

        /// <summary>
        /// Chains to the two-argument constructor, then sets NeedInput; the two-argument form
        /// leaves it false.
        /// </summary>
        public SimpleAnswer(int id, object content,bool needInput):this(id,content)
        {
            NeedInput = needInput;
        }
    }
}
