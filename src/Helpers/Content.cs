/*
 * Plain data classes for lesson content. A ContentData holds an id and a list of Items, and each
 * Item carries a question, its correct answer or answers, distractors, and the file names of
 * related images and audio. ContentData and Item both inherit the DbItem text fields, and
 * RootContentData wraps one ContentData under a single field.
 */
using System.Collections.Generic;

namespace RalroLix.Helpers
{
    public class ContentData : DbItem
    {
        public int contentId;
        public List<Item> items;
    }

    public class Item : DbItem
    {
        public int itemId;
        public string itemTag; 
        public int itemPriority;
        public List<string> question;
        public string questionType;
        public string questionImageFile;
        public string questionAudioFile;
        public string correctAnswer;
        public List<string> correctItems;
        public string answerType;
        public string answerImageFile;
        public string answerAudioFile;
        public List<string> distractors;
        public List<string> distractorImageFiles;

        
        /// <summary>
        /// Trims leading and trailing whitespace in place from every string field and every entry
        /// of the four string lists, skipping null fields and lists; e.g. " img01 " becomes
        /// "img01". Fields inherited from DbItem are left unchanged.
        /// </summary>
        public void TrimFields ()
        {
            if ( itemTag != null ) itemTag = itemTag . Trim ();
            if ( questionType != null ) questionType = questionType . Trim ();
            if ( answerType != null ) answerType = answerType . Trim ();
            if ( questionImageFile != null ) questionImageFile = questionImageFile . Trim ();
            if ( questionAudioFile != null ) questionAudioFile = questionAudioFile . Trim ();
            if ( answerImageFile != null ) answerImageFile = answerImageFile . Trim ();
            if ( answerAudioFile != null ) answerAudioFile = answerAudioFile . Trim ();
            if ( correctAnswer != null ) correctAnswer = correctAnswer . Trim ();
            
            if ( question != null )
            {
                for (int i = 0; i < question . Count; i ++ )
                    question [ i ] = question [ i ] . Trim ();
            }
            
            if ( correctItems != null )
            {
                for (int i = 0; i < correctItems . Count; i ++ )
                    correctItems [ i ] = correctItems [ i ] . Trim ();
            }
            
            if ( distractors != null )
            {
                for (int i = 0; i < distractors . Count; i ++ )
                    distractors [ i ] = distractors [ i ] . Trim ();
            }
            
            if ( distractorImageFiles != null )
            {
                for (int i = 0; i < distractorImageFiles . Count; i ++ )
                    distractorImageFiles [ i ] = distractorImageFiles [ i ] . Trim ();
            }
        }


    }
    /// <summary>
    /// Common text fields shared by content, item and level records.
    /// </summary>
    public class DbItem
    {
        public string shortCode;
        public string title;
        public string description;
        public string dataText;
    }
    
    public class RootContentData
    {
        public ContentData contentData;
    }
}
