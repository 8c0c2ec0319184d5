/// <summary>
/// Offers static profiling fields and sample methods whose bodies are empty, so calling them has no
/// effect.
/// </summary>
public class Profiler
{
  public static bool enableBinaryLog;

  public static int maxNumberOfSamplesPerFrame;

  public static bool enabled;

  public static string logFile;

  public Profiler()
  {
  }

  public static void BeginSample(string str)
  {
  }

  public static void EndSample()
  {
  }

  public static void AddFramesFromFile(string str)
  {
  }
}
