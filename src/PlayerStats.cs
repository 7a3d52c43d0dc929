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
}
