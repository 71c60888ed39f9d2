using System.Collections;
using Sfs2X.Entities.Data;
using Xunit;

// BaseEntity filling: the records of the replies and of the tables.
public class RecordTests
{
	[Fact]
	public void UserHeroIsFilledFromReplyWithTypesConvertedAndDefaultsKept()
	{
		GlobalData.csvTable.Clear();
		ISFSObject dt = new SFSObject();
		dt.PutInt("id", 7);
		dt.PutLong("hero_id", 3);
		dt.PutInt("level", 12);
		dt.PutUtfString("hero", "not a record");
		UserHero uh = new UserHero(dt);
		Assert.Equal(7, uh.id);
		Assert.Equal(3, uh.hero_id);
		Assert.Equal(12, uh.level);
		Assert.Equal(0, uh.exp);
		Assert.Null(uh.hero);
	}

	[Fact]
	public void TableRowIsFilledFromStrings()
	{
		Hashtable row = new Hashtable();
		row["id"] = "5";
		row["name_key"] = "hero_wolf";
		CsvData hero = new CsvData(row);
		Assert.Equal(5, hero.id);
		Assert.Equal("hero_wolf", hero.name_key);
	}
}
