/*
 * View model for a quiz page that keeps the QuizModel and the root data path and exposes the index
 * location with the root path in front.
 */
using CustomControls.Common;

namespace CustomControls.Quiz
{
    class QuizViewModel : CommonBaseViewModel
    {
        private QuizModel quizModel;
        public string URL
        {
            get;
            set;
        }
        public QuizViewModel(QuizModel model, string rootPath)
            : base(model)
        {
            quizModel = model;
            this.JournalDataPath = rootPath;
        }

        public QuizModel Model
        {
            get
            {
                return quizModel;
            }
            set
            {
                quizModel = value;
            }
        }
        public string JournalDataPath
        {
            get;
            set;
        }
        /// <summary>
        /// The getter adds the root path but the setter stores the value as given, so writing
        /// "a.html" and reading it back returns the root path followed by "a.html".
        /// </summary>
        public string Index_Loc
        {
            get
            {
                return this.JournalDataPath + Model.Index_Loc;
            }
            set
            {
                Model.Index_Loc = value;
            }
        }


    }
}
