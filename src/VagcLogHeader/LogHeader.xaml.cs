/*
 * Code-behind for a user control that only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

using VagcLabelFile;
using VagcLogFile;
using VagcLogtextView;
using VagcCoding;
using System.Runtime.CompilerServices;

namespace VagcLogHeader
{
   public partial class LogHeader : UserControl
   {
      public LogHeader()
      {
         this.InitializeComponent();
      }
   }
}
