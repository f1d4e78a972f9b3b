/*
 * Shows the adaptation change-log entries for one log header and software, one entry at a time.
 * FindChangeLogs filters the global change-log list and resets the position to the first entry.
 * SelectCurrent writes an "n/m" title onto the entry at that position. The previous and next
 * handlers move Currentlog within the list's bounds. Each static property raises
 * StaticPropertyChanged with its own name, taken from CallerMemberName, so bound views update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using VagcLogFile;
using VcdsChangelog;
using Brushes = System.Windows.Media.Brushes;

namespace VagcAdaptation.Changelog
{
	/// <summary>
	/// Interaction logic for ChangeAdpLogView.xaml
	/// </summary>
	public partial class ChangeAdpLogView
	{
    private static List<ChangelogItem> Changelogs { get; set; }
    public static int Currentlog { get; set; }
    private static ChangelogItem _currentChangelog;
    public static ChangelogItem CurrentChangelog
    {
      get => _currentChangelog; set
      { _currentChangelog = value; NotifyStaticPropertyChanged(); }
    }
    private static string _titelstring;
    public static string Titelstring
    {
      get => _titelstring; set
      { _titelstring = value; NotifyStaticPropertyChanged(); }
    }
    private static bool _more;
    public static bool More
    {
      get => _more; set
      { _more = value; NotifyStaticPropertyChanged(); }
    }

    public static event System.ComponentModel.PropertyChangedEventHandler StaticPropertyChanged;
    private static void NotifyStaticPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null)
    {
      StaticPropertyChanged?.Invoke(null, new System.ComponentModel.PropertyChangedEventArgs(name));
    }

    public ChangeAdpLogView()
		{
			InitializeComponent();
      DataContext = this;
    }

    public static void FindChangeLogs(LogHeader lh,string software)
    {
      // All three conditions are exact matches: log type "Adaptation", the header's Id, and the
      // given software.
      Changelogs = VagcData.Changelog.Changelog.Changelogs.Where(o => (o.Logtype == "Adaptation") && (o.Id == lh.Id) && (o.Software == software)).ToList();
      // More is true only when there are two or more entries to step through.
      More = Changelogs.Count > 1;
      AdaptationView.LogChangeVisible =  Changelogs.Count > 0;
      // Each new search starts at the first entry.
      Currentlog = 0;
      // With no entries, a blank ChangelogItem is shown instead of indexing an empty list.
      CurrentChangelog = Changelogs.Count > 0 ?  SelectCurrent() : new ChangelogItem();
    }

    private static ChangelogItem SelectCurrent()
    {
      var changelog = Changelogs[Currentlog];
      // The title is written onto the shared item itself. With Currentlog 0 and three entries, it
      // reads "Adaptation changes ( 1/3 )".
      changelog.Titel = string.Format("Adaptation changes ( {0}/{1} )",(Currentlog + 1),Changelogs.Count);
      return changelog;
    }

    private void MovePrevious_Click(object sender,RoutedEventArgs e)
    {
      if (Currentlog > 0)
      {
        Currentlog--;
        CurrentChangelog = SelectCurrent();
      }
    }

    private void MoveNext_Click(object sender,RoutedEventArgs e)
    {
      // Stops at the last entry. With zero entries, Count-1 is -1, so nothing moves.
      if (Currentlog < Changelogs.Count-1)
      {
        Currentlog++;
        CurrentChangelog = SelectCurrent();
      }
    }


  }
}
