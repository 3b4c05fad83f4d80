/// <summary>
/// Per-stage counters of defeated units, panics, arrows fired and currency. The constructor calls
/// Zero on currency, and Statistics.Combine adds one instance into the lifetime sums.
/// </summary>
public sealed class StageStatistics
{
		public int defeatUnit;

		public int defeatShogun;

		public int defeatFormation;

		public int defeatFormationComplete;

		public int defeatBoss;

		public int defeatUnitArcher;

		public int defeatUnitTeppou;

		public int defeatUnitPoison;

		public int countPanic;

		public Money currency;

		public long arrowFire;

		public int artilleyDefeatInOne;

		public int lostReinforceUnit;

		public StageStatistics()
		{
				currency.Zero();
		}
}
