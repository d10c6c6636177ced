/// <summary>
/// Analytics event ids.
/// </summary>
public class AnalyticsParams {

	public static string DSGN_VIDEO_WATCH = "video_watch";
}
