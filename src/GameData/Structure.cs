/*
 * Structure builds a buildable structure from a spreadsheet row whose level and training cycle
 * entries are nested object arrays, each group preceded by a count. The constructor parses the
 * flat header fields, then reads the nested Level rows and sorts them by LevelIndex, so the cost,
 * fame, XP, wait and asset shortcuts read the lowest level. Each TrainingCycle is given the
 * structure's Specialization so its booster getters can resolve boosters through ParametersData by
 * specialization and type. GeneratedBoosters and UnlockedUpgrade walk these lists on each call
 * rather than caching.
 */
using System.Collections.Generic;



namespace GameData
{
    public class Structure
    {
        #region Properties

        public object[] Data { get; private set; }

        public int ID { get; private set; }

        public string Name { get; private set; }

        public string Description { get; private set; }

        public Talent Specialization { get; private set; }

        public StructureSlotType SlotType { get; private set; }

        public List<Level> Levels { get; private set; }

        public List<TrainingCycle> TrainingCycles { get; private set; }        

        /// <summary>
        /// Collapses runs of the same booster type in cycle order: generated types A, A, B, A give
        /// A, B, A, not a distinct set.
        /// </summary>
        public List<Booster> GeneratedBoosters
        {
            get
            {
                var result = new List<Booster>();

                Booster lastBooster = null;
                foreach (var tc in TrainingCycles)
                {
                    var b = tc.BoosterGenerated;
                    // A cycle with AmountBoosterGenerated of 0 yields null here and is skipped.
                    if (b == null)
                        continue;
                    // A skipped null cycle leaves lastBooster unchanged, so A, then a cycle with
                    // no booster, then A still yields a single A.
                    if(lastBooster == null || b.Type != lastBooster.Type)
                    {
                        result.Add(b);
                        lastBooster = b;
                    }
                }

                return result;
            }
        }

        public int SoftCurrencyCost
        {
            get
            {
                // Levels is sorted by LevelIndex, so this is the lowest level; with no levels the
                // List indexer throws ArgumentOutOfRangeException, as do the sibling shortcuts.
                return Levels[0].SoftCurrencyCost;
            }
        }

        public int FameRequired
        {
            get
            {
                return Levels[0].FameRequired;
            }
        }

        public int XPReward
        {
            get
            {
                return Levels[0].XPReward;
            }
        }
        public int WaitTime
        {
            get
            {
                return Levels[0].WaitTime;
            }
        }

        public string AssetID
        {
            get
            {
                return Levels[0].AssetID;
            }
        }

        #endregion

        public Structure(object[] data)
        {
            // Header layout: ID, Name, Description, Specialization, SlotType, then a level count
            // followed by that many nested Level rows, then a training cycle count followed by
            // that many nested TrainingCycle rows.
            uint index = 0;
            ID = (int)(uint)data[index++];
            data[index] = GameUtils.RemoveWhiteSpaces(data[index]);
            Name = (string)data[index++];
            data[index] = GameUtils.RemoveWhiteSpaces(data[index]);
            Description = (string)data[index++];
            // The uint cell is unboxed and cast through int to the enum, so any number is accepted
            // even if it names no Talent member.
            Specialization = (Talent)(int)(uint)data[index++];
            SlotType = (StructureSlotType)(int)(uint)data[index++];
            
            Levels = new List<Level>();
            var levelCount = (uint)data[index++];
            for (int i = 0; i < (int)levelCount; i++)
            {
                // index is not advanced inside the loop; rows are read at index + i and index
                // jumps by levelCount afterwards. Example: a levelCount of 3 in cell 5 puts the
                // levels in cells 6 to 8 and the cycle count in cell 9.
                Levels.Add(new Level((object[])data[index + i]));
            }
            index += levelCount;
            // Sorting after loading lets the sheet list levels in any order; Levels[0] and the
            // indices returned by UnlockedUpgrade refer to this sorted order.
            Levels.Sort((a, b) => a.LevelIndex - b.LevelIndex);

            TrainingCycles = new List<TrainingCycle>();
            var trainingCycleCount = (uint)data[index++];
            for (int i = 0; i < (int)trainingCycleCount; i++)
            {
                TrainingCycles.Add(new TrainingCycle((object[])data[index + i], Specialization));
            }
            Data = data;
        }

        /// <summary>
        /// Returns the first sorted level index, from 1 upward, whose FameRequired equals the
        /// argument, or -1. With FameRequired values 0, 5, 10, an argument of 10 gives 2, while 0
        /// gives -1 because the base level at index 0 is never checked.
        /// </summary>
        public int UnlockedUpgrade(int level)
        {
            int result = -1;
            for (int i = 1; i < Levels.Count; i++)
            {
                if (Levels[i].FameRequired == level)
                {
                    result = i;
                    break;
                }
            }
            return result;
        }

        public class Level
        {
            public Level(object[] data)
            {
                // Seven cells in order: LevelIndex, cost, wait, XP, fame, sell value, asset ID;
                // the asset string is written back into the nested row.
                uint index = 0;
                LevelIndex = (int)(uint)data[index++];
                SoftCurrencyCost = (int)(uint)data[index++];
                WaitTime = (int)(uint)data[index++];
                XPReward = (int)(uint)data[index++];                
                FameRequired = (int)(uint)data[index++];
                SellValue = (int)(uint)data[index++];
                data[index] = GameUtils.RemoveWhiteSpaces(data[index]);
                AssetID = (string)data[index++];
            }

            public int LevelIndex
            {
                get;
                private set;
            }

            public string AssetID
            {
                get;
                private set;
            }

            public int SoftCurrencyCost
            {
                get;
                private set;
            }

            public int FameRequired
            {
                get;
                private set;
            }

            public int XPReward
            {
                get;
                private set;
            }

            public int SellValue
            {
                get;
                private set;
            }

            public int WaitTime
            {
                get;
                private set;
            }
        }

        public class TrainingCycle
        {
            private Talent specialization;

            public TrainingCycle(object[] data, Talent specialization)
            {
                this.specialization = specialization;
                // Twelve cells in order; booster types are kept in private fields and turned into
                // Booster objects only on demand by the getters below.
                uint index = 0;
                ID = (int)(uint)data[index++];
                data[index] = GameUtils.RemoveWhiteSpaces(data[index]);
                Description = (string)data[index++];
                StructureLevelRequired = (int)(uint)data[index++];
                FameRequired = (int)(uint)data[index++];
                SoftCurrencyCost = (int)(uint)data[index++];
                EnergyCost = (int)(uint)data[index++];

                AmountBoosterConsumed = (int)(uint)data[index++];
                consumedBoosterType = (BoosterType)(int)(uint)data[index++];
                WaitTime = (int)(uint)data[index++];

                AmountBoosterGenerated = (int)(uint)data[index++];
                generatedBoosterType = (BoosterType)(int)(uint)data[index++];
                RewardXP = (int)(uint)data[index++];
            }

            public int ID
            {
                get;
                private set;
            }

            public string Description
            {
                get;
                private set;
            }

            public int SoftCurrencyCost
            {
                get;
                private set;
            }

            public int EnergyCost
            {
                get;
                private set;
            }

            public int StructureLevelRequired
            {
                get;
                private set;
            }

            public int FameRequired
            {
                get;
                private set;
            }

            public int WaitTime
            {
                get;
                private set;
            }

            public int RewardXP
            {
                get;
                private set;
            }

            public int AmountBoosterConsumed
            {
                get;
                private set;
            }

            private BoosterType consumedBoosterType;
            public Booster BoosterConsumed
            {
                get
                {
                    // A zero amount returns null without a lookup; otherwise ParametersData is
                    // queried on every read.
                    if (AmountBoosterConsumed == 0)
                        return null;

                    return ParametersData.GetBooster(specialization, consumedBoosterType);
                }
            }
            public int AmountBoosterGenerated
            {
                get;
                private set;
            }

            private BoosterType generatedBoosterType;
            public Booster BoosterGenerated
            {
                get
                {
                    if (AmountBoosterGenerated == 0)
                        return null;

                    return ParametersData.GetBooster(specialization, generatedBoosterType);
                }
            }
        }
    }
}
