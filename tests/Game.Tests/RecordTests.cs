/*
 * Builds records by hand, from SFS objects and from string tables, and checks how fields are typed
 * and linked. The hero tests clear GlobalData.csvTable first, since the hero link is looked up in
 * that shared table.
 */
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Xunit;

// BaseEntity filling: the records of the replies and of the tables.
public class RecordTests
{
	[Fact]
	public void UserHeroIsFilledFromReplyWithTypesConvertedAndDefaultsKept()
	{
		// With the table empty, a string under hero leaves the link null, while a long hero_id
		// still fills the int field and an absent exp stays 0.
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
	[Fact]
	public void ReplyListIsRebuiltFromArrayOrObjectKeyedByIdAndLinkedToTables()
	{
		GlobalData.csvTable.Clear();
		// Row 3 is what the reply's hero_id 3 must link to; Assert.Same checks it is that object,
		// not a copy.
		GlobalData.csvTable["3"] = new CsvData { id = 3 };
		ISFSObject hero = new SFSObject();
		hero.PutInt("id", 1);
		hero.PutInt("hero_id", 3);
		ISFSArray arr = new SFSArray();
		arr.AddSFSObject(hero);
		ISFSObject byId = new SFSObject();
		byId.PutSFSObject("1", hero);
		byId.PutSFSObject("2", new SFSObject());
		ISFSObject dt = new SFSObject();
		dt.PutSFSArray("userhero", arr);
		dt.PutSFSObject("byid", byId);
		List<UserHero> list = new List<UserHero> { new UserHero() };
		Helper.UpdateList<UserHero>(dt, "userhero", list);
		// The list held one placeholder before, and still holds exactly one: it is rebuilt, not
		// appended to.
		Assert.Single(list);
		Assert.Same(GlobalData.csvTable["3"], list[0].hero);
		// An absent key leaves the list as it was.
		Helper.UpdateList<UserHero>(dt, "absent", list);
		Assert.Single(list);
		Helper.UpdateList<UserHero>(dt, "byid", list);
		// From the object keyed by id, each entry becomes a record in key order; the empty object
		// under "2" gives one with the default id 0.
		Assert.Equal(new[] { 1, 0 }, list.ConvertAll(h => h.id));
	}
}
