/*
 * Fills the stats board each time it is enabled. Per-level figures come from the metadata for the
 * current level index, and totals use the current campaign and the ID from GetLevelID.
 */
using UnityEngine;

public class PlayerStats : MonoBehaviour
{
	public LevelGPAObject level_GPA;
	public LevelAverageTimeObject level_average_time;
	public LevelNumTimesCaughtObject level_num_caught;
	public LevelErasersThrownObject level_erasers_thrown;
	public LevelStudentsAngryObject level_students_angry;

	public TotalGPAObject total_GPA;
	public TotalAvgTimeObject total_avg_time;
	public TotalErasersThrownObject total_erasers_thrown;
	public TotalNumStudentsAngry total_num_students_angry;
	public TotalNumTimesCaughtObject total_num_times_caught;

	void OnEnable()
	{
		int level = LINKER.m.Current_Level_Index;
		// Level values go straight to the display objects without formatting here.
		level_GPA.SetScore(LINKER.m._METADATA.GetNumberCorrect(level));
		level_average_time.SetTime(LINKER.m._METADATA.GetBestLevelTime(level));
		level_num_caught.SetNumTimesCaught(LINKER.m._METADATA.GetNumTimesCaught(level));
		level_erasers_thrown.SetErasersThrown(LINKER.m._METADATA.GetNumLevelHits(level));
		level_students_angry.SetNumStudentsAngry(LINKER.m._METADATA.GetLevelStudentsAngry(level));

		// Totals are requested for the ID from GetLevelID, not for the level being viewed.
		int max_level = LINKER.m._METADATA.GetLevelID();
		// Campaign GPA is formatted to two decimals, so 3.5 shows as "3.50".
		total_GPA.SetScore(LINKER.m._METADATA.GetCampaignGPA(LINKER.m._CAMPAIGN.Current_Campaign).ToString("0.00"));
		total_avg_time.SetTime(LINKER.m._METADATA.GetAverageCompletionTime(max_level));
		total_erasers_thrown.SetNumObjectsThrown(LINKER.m._METADATA.GetTotalNumErasersThrown(max_level));
		total_num_students_angry.SetNumStudentsAngry(LINKER.m._METADATA.GetTotalNumStudentsAngry(max_level));
		total_num_times_caught.SetNumTimesCaught(LINKER.m._METADATA.GetTotalNumTimesCaught(max_level));
	}
}
