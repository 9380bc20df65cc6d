/// <summary>
/// Maps 1-based labyrinth location ids to the scene each one loads. Several ids reuse the same
/// scene, so the id stored under GS_LABIRINT_CURRENT_LOCATION_ID is what tells those stops apart.
/// Ids outside 1 to 22 fall back to the first entry: id 10 loads "101_mg_water_labirint_5", while 0
/// or 23 load "101_mg_water_labirint".
/// </summary>
public static class LabirintLocations_101_mg_water_labirint
{
	public static string GS_LABIRINT_CURRENT_LOCATION_ID = "101_mg_water_labirint_back_lockation_id";
	static string[] locationNames = new string[]
	{
		"101_mg_water_labirint", 			// 1	
		"101_mg_water_labirint_2", 			// 2
		"101_mg_water_labirint_3", 			// 3
		"101_mg_water_labirint_4", 			// 4
		"101_mg_water_labirint_2", 			// 5
		
		"101_mg_water_labirint", 			// 6
		"101_mg_water_labirint_3", 			// 7
		"101_mg_water_labirint_2", 			// 8
		"101_mg_water_labirint_4", 			// 9
		"101_mg_water_labirint_5", 			// 10
		
		"101_mg_water_labirint_8", 			// 11
		"101_mg_water_labirint_6", 			// 12
		"101_mg_water_labirint_7", 			// 13
		"101_mg_water_labirint_7", 			// 14
		"101_mg_water_labirint_8", 			// 15
		
		"101_mg_water_labirint_6", 			// 16
		"101_mg_water_labirint_8", 			// 17
		"101_mg_water_labirint_6", 			// 18
		"101_mg_water_labirint_7", 			// 19
		"101_mg_water_labirint_8", 			// 20
		
		"101_mg_water_labirint_6", 			// 21
		"101_mg_water_labirint_8", 			// 22
	};
	
	public static string GetLocationSceneName(int id)
	{
		if(id > 0 && id <= locationNames.GetLength(0))
			return locationNames[id - 1];
		else
			return locationNames[0];
		}
	}
