/*
 * Drive-mode rules: rate changes also announce leaving level 0, fatigue levels emit on every
 * change instead of in windows, and the engagement window also needs tension.
 */
using System.Collections.Generic;
using System.Linq;

namespace MindReadingBand.Helpers.Audio
{
    public class DriveAudioCreator : AudioCreatorBase
    {
        public override void UpdateRate_Of_Change_2(List<string> addAudioCollection, int rate_of_change_2_level)
        {
            // The base rule runs only on a change, so its second-0 repeat does not apply. Leaving
            // stored level 0 first adds C3: with stored 0, level 2 at 5:00 adds C3_n, then the
            // base adds B33B12_1 and stores 2.
            if (this.Rate_Of_Change_2_Level != rate_of_change_2_level)//3分钟10秒钟，状态转换播放
            {
                if (this.Rate_Of_Change_2_Level == 0)
                {
                    addAudioCollection.Add($"C3_{ModeIndex}");
                }

                base.UpdateRate_Of_Change_2(addAudioCollection, rate_of_change_2_level);
            }
        }

        public override void UpdateVisual_Fatigue_Feel(List<string> addAudioCollection, int visual_fatigue_feel_level)
        {
            // Replaces the base minute-window logic: each change to level 1, 2 or 3 adds its own
            // key, e.g. level 2 in mode 3 gives C2_3. UpdateMental_Fatigue_Feel does the same with
            // D keys.
            if (this.Visual_Fatigue_Feel_Level != visual_fatigue_feel_level)
            {
                this.Visual_Fatigue_Feel_Level = visual_fatigue_feel_level;

                switch (this.Visual_Fatigue_Feel_Level)
                {
                    case 1:
                    case 2:
                    case 3:
                        addAudioCollection.Add($"C{Visual_Fatigue_Feel_Level}_{ModeIndex}");
                        break;
                }
            }
        }

        public override void UpdateMental_Fatigue_Feel(List<string> addAudioCollection, int mental_fatigue_feel_level)
        {
            if (this.Mental_Fatigue_Feel_Level != mental_fatigue_feel_level)
            {
                this.Mental_Fatigue_Feel_Level = mental_fatigue_feel_level;

                switch (this.Mental_Fatigue_Feel_Level)
                {
                    case 1:
                    case 2:
                    case 3:
                        addAudioCollection.Add($"D{Mental_Fatigue_Feel_Level}_{ModeIndex}");
                        break;
                }
            }
        }

        public override void UpdateJijiLevel(List<string> audioCollection, int jijiLevel)
        {
            this.JijiLevelCollection.Add(jijiLevel);
            if (this.JijiLevelCollection.Count >= 6)//3秒一次，18秒有6个；180秒有60个
            {
                int count = this.JijiLevelCollection.Count(j => j == 3);//集中缺失度很高的
                int countJinzhang = this.JinZhangLevelCollection.Count(j => j > 0);//紧张度不集中的
                // Needs at least one 3 among the 6 samples and at least one positive tension level
                // since the last clear. Both buffers are cleared together, and this is the only
                // place the tension buffer is emptied.
                if (count >= 1 && countJinzhang >= 1)
                {
                    audioCollection.Add($"E1_{ModeIndex}");
                }

                this.JijiLevelCollection.Clear();
                this.JinZhangLevelCollection.Clear();
            }
        }
    }
}
