// Stand-in for the inspector attribute NBC.Sample.HighlightText (an editor label): a label and nothing more.
using System;

namespace NBC.Sample
{
    [AttributeUsage(AttributeTargets.Field)]
    public class HighlightTextAttribute : Attribute
    {
        public HighlightTextAttribute(string label) { }
    }
}
