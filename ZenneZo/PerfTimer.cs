/*
 * Holds the title, result path and show-results flag in static fields shared by every instance, so
 * a value set once applies process-wide. ShowResults starts true and both strings start empty.
 */
using System;

namespace ZenneZo
{
  public class PerfTimer : IDisposable
  {
    public PerfTimer(string what_are_we_testing_here)
    {
    }

    void IDisposable.Dispose()
    {
    }

    public static string Title
    {
      get { return m_Title; }
      set { m_Title = value; }
    }

    public static string ResultPath
    {
      get { return m_ResultPath; }
      set { m_ResultPath = value; }
    }

    public static bool ShowResults { get { return m_ShowResults; } set { m_ShowResults = value; } }

    public void Report()
    {
    }

    static string m_Title = String.Empty;
    static string m_ResultPath = String.Empty;
    static bool m_ShowResults = true;
  }
}
