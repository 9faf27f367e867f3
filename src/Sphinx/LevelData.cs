/*
 * Plain serializable level content: a level holds questions and each question holds answers.
 * TrimFields cascades from level to questions to answers, removing surrounding whitespace from the
 * text fields.
 */
using System;
using System.Collections.Generic;

namespace RalroLix.Sphinx
{
    [Serializable]
    public class LevelData
    {
        public int contentId;
        public int unitId;
        /// <summary>
        /// These defaults apply when the parameterless constructor is used.
        /// </summary>
        public string lessons = "0";
        public string type = "standard";
        public List<QuestionData> questions = new List<QuestionData>();

        public LevelData()
        {

        }

        public LevelData(int contentId, int unitId, string lessons, string type)
        {
            this.contentId = contentId;
            this.unitId = unitId;
            this.lessons = lessons;
            this.type = type;
        }

        /// <summary>
        /// Null strings and a null questions list are skipped rather than replaced; each question
        /// in the list is trimmed in turn.
        /// </summary>
        public void TrimFields()
        {
            if (lessons != null) lessons = lessons.Trim();
            if (type != null) type = type.Trim();

            if (questions != null)
            {
                foreach (QuestionData question in questions)
                {
                    question.TrimFields();
                }
            }
        }
    }

    [Serializable]
    public class QuestionData
    {
        public int questionId;
        public string questionText;
        public string helperImage;
        public List<AnswerData> answers = new List<AnswerData>();

        public QuestionData()
        {

        }

        public void TrimFields()
        {
            if (questionText != null) questionText = questionText.Trim();

            if (answers != null)
            {
                foreach (AnswerData answer in answers)
                {
                    // Null answers inside the list are skipped individually.
                    if (answer != null) answer.TrimFields();
                }
            }
        }
    }

    [Serializable]
    public class AnswerData
    {
        public string answerText;
        public bool isCorrect;

        public AnswerData()
        {

        }
        public void TrimFields()
        {
            if (answerText != null) answerText = answerText.Trim();
        }
    }
}
