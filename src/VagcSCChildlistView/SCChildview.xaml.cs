/*
 * Handles clicks on a short-coding child's checkbox or radio button, using the control's Tag as an
 * index into SCChildListView.Childs. A click sets that child's CurrentValue to its Value or to 0
 * and then raises the static ChildItem.CurrentValueChanged. The static
 * ChildItem_CurrentValueChanged updates the comparison flags according to Codemode and, for modes
 * 2 and 3, recounts the selected SC master.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using VagcCoding.Child;
using VagcMasterlistView;

namespace VagcSCChildlistView
{
    public partial class SCChildview : UserControl
    {
        public SCChildview()
        {
            InitializeComponent();
        }

        private void Checkbox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = (CheckBox)sender;
            // Tag must convert to a valid index into Childs; Convert.ToInt16 throws for values
            // outside the short range.
            int index = Convert.ToInt16(checkbox.Tag);
            if (checkbox.IsChecked.Value)
            {
                SCChildListView.Childs[index].CurrentValue = SCChildListView.Childs[index].Value;
            }
            else
            {
                SCChildListView.Childs[index].CurrentValue = 0;
            }
            if (ChildItem.CurrentValueChanged != null)
            {
                ChildItem.CurrentValueChanged(SCChildListView.Childs[index], new EventArgs());
            }
        }

        private void Radiobutton_Click(object sender, RoutedEventArgs e)
        {
            // Every radio child is zeroed first so only the clicked one keeps its value; with
            // radio values 1, 2 and 4, clicking the third leaves only 4 set.
            int index = Convert.ToInt16(((RadioButton)sender).Tag);
            foreach (ChildItem ci in SCChildListView.Childs)
            {
                if (ci.IsRadiobutton)
                {
                    ci.CurrentValue = 0;
                }
            }
            SCChildListView.Childs[index].CurrentValue = SCChildListView.Childs[index].Value;
            if (ChildItem.CurrentValueChanged != null)
            {
                ChildItem.CurrentValueChanged(SCChildListView.Childs[index], new EventArgs());
            }
        }

        /// <summary>
        /// Mode 3 rechecks every child, comparing both value and checked state, since one click can
        /// change several children; &amp; on bools evaluates both sides but gives the same result
        /// as &amp;&amp;. Mode 5 refreshes the reference string without recounting, and other modes
        /// only compare the clicked child's value.
        /// </summary>
        public static void ChildItem_CurrentValueChanged(object sender, EventArgs e)
        {
            ChildItem child = (ChildItem)sender;
            switch (child.Codemode)
            {
                case 2:
                    child.IsEqual = child.CurrentValue == child.RefValue;
                    SCMasterListView.CountMaster(SCMasterListView.Currentselected);
                    break;
                case 3:
                    for (int i = 0; i < SCChildListView.Childs.Count; i++)
                    {
                        ChildItem ci = SCChildListView.Childs[i];
                        ci.IsEqual = ci.CurrentValue == ci.RefValue & ci.IsChecked == ci.IsRefChecked;
                    }
                    SCMasterListView.CountMaster(SCMasterListView.Currentselected);
                    break;
                case 5:
                    child.RefValuestring = child.RefValue.ToString();
                    child.IsEqual = child.CurrentValue == child.RefValue;
                    break;
                default:
                    child.IsEqual = child.CurrentValue == child.RefValue;
                    break;
            }
        }
    }
}
