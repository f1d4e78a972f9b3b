/*
 * Shows the recently opened logs in a list that every instance of the view shares. The first view
 * built while the static list is empty fills it from recentLogs.txt in the settings folder,
 * keeping only entries whose file still exists. Selecting a row raises a static event that carries
 * the selected index.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using VagcLogFile;
using DordeVio;

using CommonFunctions;


namespace VagcLogFileView
{
   /// <summary>
   /// One row of the recent-logs list: Filename and Path come from the file on disk, while Image
   /// and Main come from the stored line.
   /// </summary>
   public class Recentlogitem
   {
      public string Filename { get; set; }
      public string Path { get; set; }
      public string Date { get; set; }
      public string Image { get; set; }
      public bool Main { get; set; }
      public Recentlogitem() { }
   }

   public partial class RecentlogsView : UserControl
   {
      public static event EventHandler SelectionChanged;
      public static event PropertyChangedEventHandler StaticPropertyChanged;
      /// <summary>
      /// The list is static, so every RecentlogsView instance shares it. The file's entries are
      /// read into it once, by the first view.
      /// </summary>
      private static ObservableCollection<Recentlogitem> _recentlogs = new ObservableCollection<Recentlogitem>();
      /// <summary>
      /// Assigning a new list raises StaticPropertyChanged, so bindings to this static property
      /// switch to the new collection.
      /// </summary>
      public static ObservableCollection<Recentlogitem> Recentlogs
      {
         get
         {
            return _recentlogs;
         }
         set 
         {
            _recentlogs = value;
            NotifyStaticPropertyChanged("Recentlogs");
         }
      }
      private static void NotifyStaticPropertyChanged([CallerMemberName] String propertyName = "")
      {
         StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(propertyName));
      }


      public RecentlogsView()
      {
         this.InitializeComponent();

         // Each line needs at least three semicolon-separated fields: path, icon name and a flag.
         // For example, D:\logs\a.txt;x;main gives Filename a.txt, Path D:\logs, Image
         // /images/x.ico and Main true.
         if (Recentlogs.Count == 0)
         {
            foreach (string l in Common.ReadLines(Settings.Settingspath+"recentLogs.txt", false))
            {
               string[] fil = l.Split(';');
               if (File.Exists(fil[0]))
               {
                  var recent = new Recentlogitem();
                  FileInfo fileinfo = new FileInfo(fil[0]);
                  recent.Filename = fileinfo.Name;
                  recent.Path = fileinfo.DirectoryName;
                  // This is the file's creation time, formatted as text with the current culture.
                  recent.Date = fileinfo.CreationTime.ToString();
                  recent.Image = @"/images/" + fil[1] + ".ico";
                  recent.Main = fil[2] == "main";
                  Recentlogs.Add(recent);
               }
            }
         }
         this.DataContext = this;
      }

      void Recentlogs_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         // The event's sender is the selected index, not the list, so handlers must cast it to
         // int.
         ListView lv = (ListView)sender;
         // lv.SelectedIndex is eigenlijk niet nodig.. als er niets geselcteerd is kan het ook -1 zijn....
         SelectionChanged?.Invoke(lv.SelectedIndex, new EventArgs());	
      }
   }

}
