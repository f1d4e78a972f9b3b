/*
 * Finds adaptation map files (.csv and .pla whose full path does not contain "blockmap" in any
 * case) whose header names the current ECU's software, and, when there are several, lets the user
 * pick one in a dialog. SelectAdpmapfiles fills Currentecu.UdsFiles and sets the shared Uds flag.
 * ReadAdpfile then picks a file and passes it to the UDS reader or the adaptation map reader,
 * depending on that flag. The dialog instance talks to the static callers only through the static
 * Result and DialogResult, which they read after ShowDialog returns. SelectAdpmapfiles must run
 * first, because ReadAdpfile works on the list it builds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using CommonFunctions;
using VagcLogFile;
using DordeVio;

namespace VagcAdaptation
{
  public partial class ADPSelect : Window
  {
    public static event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// The sender is null because the properties are static. SW calls this without a name, so
    /// bindings receive a null property name, which WPF treats as all properties changed.
    /// </summary>
    private static void OnStaticPropertyChanged(string propertyName = null)
    {
      PropertyChanged?.Invoke(null, new PropertyChangedEventArgs(propertyName));
    }
    public static string Component { get; set; }

    public static LogItem Currentecu { get; set; } = new LogItem();

    public static string _sw = null;
    public static string SW
    {
      get => _sw;
      set
      {
        _sw = value;
        OnStaticPropertyChanged();
      }
    }

    public static string Logfile { get; set; }
    public static string Logdate { get; set; }
    public static int Result { get; set; }
    /// <summary>
    /// This hides Window.DialogResult with a static flag. OK and double-click set it, and
    /// ShowAdpSelect reads it after the dialog closes.
    /// </summary>
    public static new bool DialogResult { get; set; } = false;
    /// <summary>
    /// Set by SelectAdpmapfiles when any matching file has an empty seventh line and an eighth line
    /// without "group". It is one flag for the whole list, not one per file.
    /// </summary>
    private static bool Uds = false;

    public ADPSelect()
    {
      InitializeComponent();

      DataContext = this;
    }

    private void Cancel_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }

    private void OK_Click(object sender, RoutedEventArgs e)
    {
      // A missing selection gives Result -1, but DialogResult is then false, so ShowAdpSelect
      // never uses that index.
      DialogResult = lFiles.SelectedIndex > -1 && lFiles.SelectedIndex < lFiles.Items.Count;
      Result = lFiles.SelectedIndex;
      Close();
    }

    private void lFiles_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      // Only the lower bound is checked here, unlike OK.
      DialogResult = lFiles.SelectedIndex > -1;
      Result = lFiles.SelectedIndex;
      Close();
    }

    /// <summary>
    /// A null path gives an empty list. An enumeration failure, such as a missing folder, is
    /// swallowed, so that pattern just adds nothing. The HashSet drops repeated paths.
    /// </summary>
    public static List<string> GetTmpAdpmapFiles(string TmpPath)
    {
      var map = new HashSet<string>();
      if (TmpPath is null)
        return new List<string>();
      try
      {
        foreach (var m in Directory.EnumerateFiles(TmpPath, "*.csv", SearchOption.TopDirectoryOnly).ToList())
          map.Add(m);
      }
      catch { }
      try
      {
        foreach (var m in Directory.EnumerateFiles(TmpPath, "*.pla", SearchOption.TopDirectoryOnly).ToList())
          map.Add(m);
      }
      catch { }
      return map.Where(q => !q.ToLower().Contains("blockmap")).ToList();
    }

    /// <summary>
    /// Both roots are searched recursively. A path reached from both roots is kept once by the
    /// HashSet.
    /// </summary>
    public static List<string> GetAllAdpmapFiles()
    {
      var map = new HashSet<string>();
      try
      {
        foreach (var m in Directory.EnumerateFiles(Settings.Logpath, "*.csv", SearchOption.AllDirectories).ToList())
          map.Add(m);
      }
      catch { }
      try
      {
        foreach (var m in Directory.EnumerateFiles(Settings.Logpath, "*.pla", SearchOption.AllDirectories).ToList())
          map.Add(m);
      }
      catch { }
      try
      {
        foreach (var m in Directory.EnumerateFiles(Settings.Udspath, "*.csv", SearchOption.AllDirectories).ToList())
          map.Add(m);
      }
      catch { }
      try
      {
        foreach (var m in Directory.EnumerateFiles(Settings.Udspath, "*.pla", SearchOption.AllDirectories).ToList())
          map.Add(m);
      }
      catch { }
      return map.Where(q => !q.ToLower().Contains("blockmap")).ToList();
    }

    public static void SelectAdpmapfiles(LogItem currentecu)
    {
      Uds = false;
      VagcLabelFile.TabcontrolProps.HasUds = false;
      Currentecu = currentecu;
      var adpmapFiles = new List<AdpmapFile>();
      var files = new List<string>();
      // For 0, the method returns before UdsFiles is replaced, so the old list stays. For 1, only
      // the ECU's own log folder is searched. For 2, every root is searched. Any other value
      // leaves files empty, so UdsFiles becomes empty.
      switch (Settings.LogAndUds)
      {
        case 0:
          return;
        case 1:
          files = GetTmpAdpmapFiles(Currentecu.Logpath); break;
        case 2:
          files = GetAllAdpmapFiles(); break;
        default:
          break;
      }

      foreach (string fn in files)
      {
        var fi = new FileInfo(fn);
        var lines = Common.Readlines(fn, 0, 6);
        // A header needs six readable lines, with ";SW:" and ";Compon" leading the first two.
        if (lines.Count == 6 && lines[0].StartsWith(";SW:") && lines[1].StartsWith(";Compon"))
        {
          var map = new AdpmapFile();
          // The software runs from index 4 up to the first space, with dashes turned into spaces.
          // For example, ";SW:AB-12 HW:..." gives "AB 12", which must equal Currentecu.SW exactly.
          map.Software = lines[0].Substring(4, lines[0].IndexOf(" ") - 4).Replace("-", " ");
          if (map.Software == Currentecu.SW)
          {
            var i = lines[0].IndexOf("HW:");
            // The value runs from after "HW:" up to the next space; Trim removes the spaces that
            // come from dashes.
            map.Hardware = lines[0].Substring(i + 3, (lines[0].IndexOf(" ", i)) - i - 3).Replace("-", " ").Trim();
            i = lines[1].IndexOf("Coding");
            // The coding is everything after the first colon that follows "Coding".
            map.Coding = lines[1].Substring(lines[1].IndexOf(":", i) + 1);
            map.Filename = fi.Name;
            map.Filepath = fi.DirectoryName;
            // The file's own date, written so that the sort at the end puts the newest first.
            map.Date = fi.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
            // A file shorter than eight lines makes the indexing throw. That is swallowed, so the
            // map is still listed.
            try
            {
              lines = Common.Readlines(fn, 6, 2);
              if (string.IsNullOrEmpty(lines[0]) && !lines[1].ToLower().Contains("group"))
              {
                Uds = true;
                VagcLabelFile.TabcontrolProps.HasUds = true;
              }
            }
            catch
            {}
            adpmapFiles.Add(map);
          }
        }
      }
      // Newest first, so a single-entry list or a default selection takes the latest file.
      Currentecu.UdsFiles = adpmapFiles.OrderByDescending(o => o.Date).ToList();
    }

    public static void ReadAdpfile()
    {
      // Cleared first, so every early return leaves no adaptation values flagged.
      AdaptationView.Hasadaptationvalues = false;
      if (Settings.LogAndUds > 0)
      {
        // With one file, it is taken without a dialog. With several, a file chosen earlier is
        // kept, and the dialog only opens when none is set.
        switch (Currentecu.UdsFiles.Count())
        {
          case 0:
            return;
          case 1:
            Currentecu.UdsFile = Currentecu.UdsFiles[0];
            break;
          default:
            if (Currentecu.UdsFile == null)
              ShowAdpSelect();
            // A cancelled dialog leaves no file to read.
            if (Currentecu.UdsFile == null)
              return;
            break;
        }
        AdaptationView.Hasadaptationvalues = true;
        // The Uds flag picks the reader. Multifile tells the view whether other files could be
        // chosen.
        if (Uds)
        {
          VagcUds.UdsView.Multifile = Currentecu.UdsFiles.Count > 1;
          VagcUds.UdsView.ReadUdsmapfile(Currentecu.UdsFile);
        }
        else
        {
          AdaptationView.Multifile = Currentecu.UdsFiles.Count > 1;
          Adaptionmaps.ReadAdpmapfile(Currentecu.UdsFile);
        }
      }
    }

    public static void ShowAdpSelect()
    {
      // The list shows UdsFiles itself, so the selected index is a direct index into that list.
      var w = new ADPSelect
      {
        lFiles =
        {
          ItemsSource = Currentecu.UdsFiles
        }
      };
      // Cleared for each showing, so Cancel after an earlier OK takes no file.
      DialogResult = false;
      w.ShowDialog();
      if (DialogResult)
        Currentecu.UdsFile = Currentecu.UdsFiles[Result];
    }

    public static void SelectNew()
    {
      // The dialog always opens here, even for a single file. ReadAdpfile then loads whatever
      // UdsFile holds.
      ShowAdpSelect();
      ReadAdpfile();
      // ReadAdpfile has already loaded the file; a UDS file is not read again as an adaptation map.
      if (!Uds)
        Adaptionmaps.ReadAdpmapfile(Currentecu.UdsFile);
    }

  }
}
