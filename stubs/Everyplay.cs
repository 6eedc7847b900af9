// Stand-in for the Everyplay gameplay-recording service: recording is supported, and it keeps whether a
// recording is running so that a run can show it started with a level and stopped at its end.
public static class Everyplay
{
	public static bool IsRecording { get; private set; }
	public static bool IsSupported() => true;
	public static bool IsRecordingSupported() => true;
	public static void StartRecording() => IsRecording = true;
	public static void StopRecording() => IsRecording = false;
}
