/*
 * Contract turns one spreadsheet row of boxed values into a contract record: the constructor reads
 * columns in a fixed order into properties and private ID fields, and keeps the array as Data.
 * League and the two contract bonuses are stored only as IDs and resolved through ParametersData
 * on every property read, so they reflect whatever that lookup returns at the time. The bonus
 * totals read both bonuses and add the matching field of each one that is found, counting a
 * missing bonus as zero.
 */
namespace GameData
{
    public class Contract
    {
        /// <summary>
        /// Raw league ID from the row; turned into a League object only when the League property is
        /// read.
        /// </summary>
        private int league;
        /// <summary>
        /// Raw contract bonus IDs; looked up each time ContractBonus1 or ContractBonus2 is read,
        /// not cached.
        /// </summary>
        private int contractBonus1;
        private int contractBonus2;

        public Contract(object[] data)
        {
            // Column order is fixed: ID, Name, Fame, four talent point values, bonus 1 ID, bonus 2
            // ID, league ID, soft and hard change prices, so the row needs at least 12 cells. Each
            // numeric cell must hold a boxed uint; unboxing it straight to int would throw
            // InvalidCastException, hence the double cast.
            uint index = 0;
            ID = (int)(uint)data[index++];
            // The processed string is written back into the array itself, so Data later exposes
            // the same value as Name rather than the original cell.
            data[index] = GameUtils.RemoveWhiteSpaces(data[index]);
            Name = (string)data[index++];
            Fame = (int)(uint)data[index++];
            // C# evaluates arguments left to right, so the four index++ reads take cells 3 to 6 in
            // order.
            TalentPointsBonus = new TalentPoints((int)(uint)data[index++],
                (int)(uint)data[index++],
                (int)(uint)data[index++],
                (int)(uint)data[index++]);
            contractBonus1 = (int)(uint)data[index++];
            contractBonus2 = (int)(uint)data[index++];
            league = (int)(uint)data[index++];

            ChangePriceSoftCurrency = (int)(uint)data[index++];
            ChangePriceHardCurrency = (int)(uint)data[index++];
            Data = data;
        }

        /// <summary>
        /// Gets the raw data contained in the spreadsheet.
        /// </summary>
        public object[] Data
        {
            get;
            private set;
        }

        public int ID
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// The Fame required to join this contract.
        /// </summary>
        public int Fame
        {
            get;
            private set;
        }

        public TalentPoints TalentPointsBonus
        {
            get;
            private set;
        }

        public int ChangePriceSoftCurrency
        {
            get;
            private set;
        }

        public int ChangePriceHardCurrency
        {
            get;
            private set;
        }

        public League League
        {
            get
            {
                return ParametersData.GetLeagueByID(league);
            }
        }

        public ContractBonus ContractBonus1
        {
            get
            {
                return ParametersData.GetContractBonusByID(contractBonus1);
            }
        }

        public ContractBonus ContractBonus2
        {
            get
            {
                return ParametersData.GetContractBonusByID(contractBonus2);
            }
        }

        /// <summary>
        /// Sums EnergyPoints over whichever bonuses resolve; for example, bonus 1 giving 5 and
        /// bonus 2 not found yields 5. Each ContractBonus getter runs its lookup twice here, once
        /// for the null check and once for the value.
        /// </summary>
        public int EnergyIncrease
        {
            get
            {
                var result = 0;
                if (ContractBonus1 != null)
                    result += ContractBonus1.EnergyPoints;
                if (ContractBonus2 != null)
                    result += ContractBonus2.EnergyPoints;
                return result;
            }
        }

        /// <summary>
        /// Same null-skipping sum as EnergyIncrease, over each bonus's one-time hard currency.
        /// </summary>
        public int OneTimeHardCurrency
        {
            get
            {
                var result = 0;
                if (ContractBonus1 != null)
                    result += ContractBonus1.OneTimeHardCurrency;
                if (ContractBonus2 != null)
                    result += ContractBonus2.OneTimeHardCurrency;
                return result;
            }
        }

        public int OneTimeSoftCurrency
        {
            get
            {
                var result = 0;
                if (ContractBonus1 != null)
                    result += ContractBonus1.OneTimeSoftCurrency;
                if (ContractBonus2 != null)
                    result += ContractBonus2.OneTimeSoftCurrency;
                return result;
            }
        }

        /// <summary>
        /// The after-match and win-match totals below follow the same pattern, so two found bonuses
        /// of 10 and 15 XP give 25.
        /// </summary>
        public int AfterMatchXPBonus
        {
            get
            {
                var result = 0;
                if (ContractBonus1 != null)
                    result += ContractBonus1.AfterMatchXP;

                if (ContractBonus2 != null)
                    result += ContractBonus2.AfterMatchXP;

                return result;
            }
        }

        public int AfterMatchSoftCurrencyBonus
        {
            get
            {
                var result = 0;
                if (ContractBonus1 != null)
                    result += ContractBonus1.AfterMatchSoftCurrency;

                if (ContractBonus2 != null)
                    result += ContractBonus2.AfterMatchSoftCurrency;

                return result;
            }
        }

        public int WinMatchXPBonus
        {
            get
            {
                var result = 0;
                if (ContractBonus1 != null)
                    result += ContractBonus1.WinMatchXP;

                if (ContractBonus2 != null)
                    result += ContractBonus2.WinMatchXP;

                return result;
            }
        }

        public int WinMatchSoftCurrencyBonus
        {
            get
            {
                var result = 0;
                if (ContractBonus1 != null)
                    result += ContractBonus1.WinMatchSoftCurrency;

                if (ContractBonus2 != null)
                    result += ContractBonus2.WinMatchSoftCurrency;

                return result;
            }
        }
    }
}
