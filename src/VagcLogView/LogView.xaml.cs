/*
 * Turns a log's flat ECU list into a two-level tree for a TreeView and tracks the selected node.
 * Because LvItems and CurrentlogViewItem are static, every LogView shows the same tree. Selecting
 * a node in the tree updates CurrentlogViewItem and raises the static SelectionChanged event.
 * SelectLogItem lets other code select a top-level node by its index.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using System.Windows;

using VagcLogFile;

namespace VagcLogView
{
   /// <summary>
   /// Indicate the ECU view, of an Logfile
   /// </summary>
   public partial class LogView : UserControl
   {
      public static event PropertyChangedEventHandler StaticPropertyChanged;
      public static LogViewItem CurrentlogViewItem;
      private static ObservableCollection<LogViewItem> _lvitems = new ObservableCollection<LogViewItem>();
      public static ObservableCollection<LogViewItem> LvItems
      {
         get
         {
            return _lvitems;
         }
         set 
         {
            _lvitems = value;
            NotifyStaticPropertyChanged("LvItems");
         }
      }

      private static void NotifyStaticPropertyChanged([CallerMemberName] String propertyName = "")
      {
         StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(propertyName));
      }
      public static event EventHandler SelectionChanged;

      public LogView()
      {
         this.InitializeComponent();
         this.DataContext = this;
      }

      /// <summary>
      /// Set the logview
      /// </summary>
      /// <param name="currentlog"></param>
      public static void LogTree(LogData currentlog)
      {
         // A new collection is assigned rather than cleared, so bindings switch to it. A null or
         // empty log leaves the tree empty and CurrentlogViewItem unchanged.
         LvItems = new ObservableCollection<LogViewItem>();
         if (currentlog == null || currentlog.Ecu == null || currentlog.Ecu.Count == 0) return;
         LogViewItem lv;
         int count = currentlog.Ecu.Count();
         // Items with IsSub set become children of the nearest preceding non-sub item. For
         // example, [A, a1, a2, B] gives A with children a1 and a2, then B. Sub items that come
         // before the first non-sub item are skipped.
         for (int i = 0; i < count; i++)
         {
            LogItem li = currentlog.Ecu[i];
            if (!li.IsSub)
            {
               lv = new LogViewItem { Caption = li.Name, Ecu = li };
               // On the last item, li stays the current non-sub item, so the IsSub test below
               // fails and no children are added.
               if (i + 1 < count)
                  li = currentlog.Ecu[i + 1];
               if (li.IsSub)
               {
                  while (li.IsSub)
                  {
                     // Advancing i here consumes the child, so the outer loop does not visit it
                     // again.
                     i++;
                     lv.Items.Add(new LogViewItem { Caption = li.Name, Ecu = li });
                     if (i + 1 >= count)
                        break;
                     li = currentlog.Ecu[i+1];
                  }
               }
               LvItems.Add(lv);
            }
         }
         CurrentlogViewItem = LvItems[0];
         LvItems[0].IsSelected = true;
      }

      private void TrvLog_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
      {
         LogViewItem s = (sender as TreeView).SelectedItem as LogViewItem;   //Selected item can be null..ie after file is selected again
         if (s == null) return;
         CurrentlogViewItem = s;
         SelectionChanged?.Invoke(s, new EventArgs());
      }

      /// <summary>
      /// The index counts top-level nodes only. Out-of-range values such as -1 are ignored.
      /// </summary>
      public static void SelectLogItem(int index)
      {
         if ((index < 0) || (index >= LvItems.Count))
            return;
         LvItems[index].IsSelected = true;
      }
   }
   public class LogViewItem : INotifyPropertyChanged
   {
      bool isSelected;

      public event PropertyChangedEventHandler PropertyChanged;
      public LogViewItem()
      {
         this.Items = new ObservableCollection<LogViewItem>();
      }

      public string Caption { get; set; }
      public LogItem Ecu { get; set; }
      public ObservableCollection<LogViewItem> Items { get; set; }

      public bool IsSelected
      {
         get { return this.isSelected; }
         set
         {
            this.isSelected = value;
            this.NotifyPropertyChanged();
         }
      }
      
      /// <summary>
      /// IsSelected calls this without a name, so the event carries a null property name, which WPF
      /// treats as all properties changed.
      /// </summary>
      public void NotifyPropertyChanged(string propName = null)
      {
         if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(propName));
      }
   }

}
