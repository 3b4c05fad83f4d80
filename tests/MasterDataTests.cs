/*
 * Checks MasterItem.Initialize against master files written to disk: it returns 0 for a readable
 * file and 1 for a missing one. The test then reads the loaded items back through Get and GetAll,
 * checking their price, special power and access window.
 */
using System;
using System.IO;
using Xunit;

// Master files: tab-separated rows read by AsciiMasterParser through each Master* loader.
public class MasterDataTests
{
	/// <summary>
	/// Each call makes its own temporary subfolder, so no two tests share or overwrite a master
	/// file.
	/// </summary>
	static string Write(string text)
	{
		string path = Path.Combine(Directory.CreateTempSubdirectory("master").FullName, "master.txt");
		File.WriteAllText(path, text);
		return path;
	}

	[Fact]
	public void MasterItemReadsRowsAfterTheHeader()
	{
		string path = Write(
			"item_id\titem_type\tname\tsoft\thard\tdescription\textra_flags\tbegin\tend\tcount\tlevel_low\tlevel_high\tstockmax\tspecial_name\tspecial_power\r\n" +
			"energy_fullcharge\tenergy\tITEM_ENERGY\t0\t10\tITEM_ENERGY_DESC\t\t\t\t1\t0\t999\t1\tEnergy|x\t5\r\n" +
			"short\trow\r\n" +
			"sale\tmisc\tITEM_SALE\t100\t0\tITEM_SALE_DESC\t\t2026/01/01 00:00:00\t\t1\t0\t999\t1\t\t\r\n");
		Assert.Equal(0, MasterItem.Initialize(path));

		MasterItem energy = MasterItem.Get("energy_fullcharge");
		Assert.Equal(10, energy.price.hardCurrency);
		Assert.Equal(MasterItem.SpecialPower.Energy, energy.special);
		Assert.Equal(5f, energy.special_power);
		// Only the two full rows become items: neither the header nor the two-field short row adds
		// one.
		Assert.Equal(2, MasterItem.GetAll().Length);
		// A begin with no end leaves the item open from begin on.
		MasterItem sale = MasterItem.Get("sale");
		Assert.Equal(new DateTime(2026, 1, 1), sale.access.begin);
		Assert.Equal(DateTime.MaxValue, sale.access.end);
	}

	[Fact]
	public void MissingFileIsAnError()
	{
		Assert.Equal(1, MasterItem.Initialize("/nonexistent/master.txt"));
	}
}
