/*
 * Integer mission states stored in MissionProgress.state: START, COMPLETED, OVER.
 */
namespace Play.Mission
{
    /// <summary>
    /// 任务状态
    /// </summary>
	public class MissionState
	{
        public const int START = 0;
        public const int COMPLETED = 1;
        public const int OVER = 2;
	}
}
