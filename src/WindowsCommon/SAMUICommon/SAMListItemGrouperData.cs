/*
 * Carries the grouper controls, margins, group size and first-group flag that describe how list
 * items are split into groups.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace MainApplication.WindowsCommon.SAMUICommon
{
    public class SAMListItemGrouperData
    {
        public List<UserControl> groupers;

        public double leftMargin;
        public double rightMargin;
        public double topMargin;
        public double bottomMargin;
        public int groupSize;
        public bool firstGroupUsesGrouper;
    }
}
