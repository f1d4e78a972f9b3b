using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using VagcLogFile;
using VagcLogView;
using VagcData;
using VagcMasterlistView;
using System.Runtime.CompilerServices;

namespace VagcLogtextView
{
   public class Logtextitem
   {
      public string Text {get;set;}
      public string Filename { get; set; }
   }

   /// <summary>
   /// Gets the two log textboxes, to show the text.
   /// There is a main text box, and a second textbox to show the referece log when compare is active..
   /// </summary>
   public partial class LogtextView : UserControl
   {
      public static event PropertyChangedEventHandler StaticPropertyChanged;

      private static void NotifyStaticPropertyChanged([CallerMemberName] String propertyName = "")
      {
         StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(propertyName));
      }

      private static Logtextitem _mainlog = null;
      public static Logtextitem Mainlog 
      { 
         get
         {
            return _mainlog;
         }
         set
         {
            _mainlog = value;
            NotifyStaticPropertyChanged("Mainlog");
         }
      }
      /// <summary>
      /// Reflog raises no change notification, so the bound reference text box only updates if
      /// something else refreshes the binding.
      /// </summary>
      public static Logtextitem Reflog { get; set; }

      /// <summary>
      /// The initial value comes from MasterlistView.IsCompare when the class is first initialised,
      /// and it is not re-read afterwards.
      /// </summary>
      private static bool _reflogvisible = MasterlistView.IsCompare;
      public static bool ReflogVisible
      {
         get
         {
            return _reflogvisible;
         }
         set 
         {
            SetRefVisible(value);
            NotifyStaticPropertyChanged("ReflogVisible");
         }
      }
      

      public LogtextView()
      {
         this.InitializeComponent();
         this.DataContext = this;
      }
      private void Mainlog_DoubleClick(object sender, MouseButtonEventArgs e)
      {
         var textbox = (TextBox)sender;
         // The caret position in the main log text is mapped to a top-level tree index, which
         // selects the matching unit.
         LogView.SelectLogItem(Log.Selectfromlog(textbox.Text, textbox.CaretIndex));
      }
      
      // De waarde hier zetten zorgt voor het wel of niet onzichtbaar maken van de logtextbox
      // En hebben we de visiblity van de graphs er bij...
      private static void SetRefVisible(bool value) 
      {
         _reflogvisible = value;
         VagcData.ExtraData.AbsView.Refvisible = value;
         VagcData.ExtraData.EngineView.Refvisible = value;
      }
   }
}
