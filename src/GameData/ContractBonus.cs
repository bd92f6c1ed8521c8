/*
 * ContractBonus holds one spreadsheet row of per-match, per-win, energy and one-time currency
 * values, read by position in the constructor; Contract looks these up by ID and sums them across
 * its two bonus slots.
 */
namespace GameData
{
    public class ContractBonus
    {
        public ContractBonus(object[] data)
        {
            // Expects at least eight cells, each a boxed uint in this order; any other boxed type
            // throws InvalidCastException, and values above int.MaxValue wrap to negative in an
            // unchecked context.
            uint index = 0;
            ID = (int)(uint)data[index++];
            AfterMatchXP = (int)(uint)data[index++];
            WinMatchXP = (int)(uint)data[index++];
            AfterMatchSoftCurrency = (int)(uint)data[index++];
            WinMatchSoftCurrency = (int)(uint)data[index++];
            EnergyPoints = (int)(uint)data[index++];
            OneTimeHardCurrency = (int)(uint)data[index++];
            OneTimeSoftCurrency = (int)(uint)data[index++];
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

        public int AfterMatchXP
        {
            get;
            private set;
        }

        public int WinMatchXP
        {
            get;
            private set;
        }

        public int AfterMatchSoftCurrency
        {
            get;
            private set;
        }

        public int WinMatchSoftCurrency
        {
            get;
            private set;
        }

        public int EnergyPoints
        {
            get;
            private set;
        }

        public int OneTimeHardCurrency
        {
            get;
            private set;
        }

        public int OneTimeSoftCurrency
        {
            get;
            private set;
        }
    }
}
