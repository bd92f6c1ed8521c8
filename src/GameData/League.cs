/*
 * League reads one spreadsheet row into the XP and soft currency rewards for lose, draw, win,
 * super win and event win outcomes; Contract resolves it by ID through ParametersData.
 */
namespace GameData
{
    public class League
    {
        public League(object[] data)
        {
            // Needs at least twelve cells in this order. The lose, draw and win XP values come
            // before their three soft currency values, but super win and event win each list soft
            // currency before XP, so reordering these lines shifts every later column.
            uint index = 0;
            ID = (int)(uint)data[index++];
            // The processed name replaces the cell in the shared array, so Data and Name hold the
            // same value.
            data[index] = GameUtils.RemoveWhiteSpaces(data[index]);
            Name = (string)data[index++];

            LoseXP = (int)(uint)data[index++];
            DrawXP = (int)(uint)data[index++];
            WinXP = (int)(uint)data[index++];

            LoseSoftCurrency = (int)(uint)data[index++];
            DrawSoftCurrency = (int)(uint)data[index++];
            WinSoftCurrency = (int)(uint)data[index++];
            SuperWinSoftCurrency = (int)(uint)data[index++];
            SuperWinXP = (int)(uint)data[index++];

            EventWinSoftCurrency = (int)(uint)data[index++];
            EventWinXP = (int)(uint)data[index++];

            // Data keeps the very array passed in, including the rewritten name cell.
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
        
        public int LoseXP
        {
            get;
            private set;
        }

        public int DrawXP
        {
            get;
            private set;
        }

        public int WinXP
        {
            get;
            private set;
        }
        
        public int LoseSoftCurrency
        {
            get;
            private set;
        }

        public int DrawSoftCurrency
        {
            get;
            private set;
        }

        public int WinSoftCurrency
        {
            get;
            private set;
        }

        public int SuperWinSoftCurrency
        {
            get;
            private set;
        }
        
        public int SuperWinXP
        {
            get;
            private set;
        }

        public int EventWinSoftCurrency
        {
            get;
            private set;
        }
        
        public int EventWinXP
        {
            get;
            private set;
        }
    }
}
