// CsvData.is_recommend of a recommended hero (0 is not recommended); the column name of the
// recommended line-up page.
public enum RecommendLineUpType
{
	RaceFirst = 1,
	LevelFirst = 2,
}
