/*
 * Builds a randomized, timed schedule of audio clips on five numbered tracks and returns it as
 * JSON. A public GetAudioPlan call first rerolls the shared start timing in getBasics. Then
 * getAudioPlan loads the clip tables for the big mode through SetClipLists, and for each track it
 * picks a clip group and appends what one builder method returns for it. Builders emit entries
 * that name a file with a volume and a start second, and all but the guide builder also add a run
 * of file-less volume-step entries. Tables, timing, the Random and the nature-to-guide link are
 * static fields, so every instance shares them and each call overwrites them before reading.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Sleep
{
    public class SleepAudioPlan
    {
        /// <summary>
        /// Each mode argument picks how its track is filled: 1 draws a group from that track's
        /// Fixed table, and 2 draws one from its Change table. For vMode_1, vMode_3 and vMode_4,
        /// any other value gives that track no entries, because both the selection switch and the
        /// builder's switch skip it.
        /// </summary>
        public string GetAudioPlan(int vBigMode, int vMode_1, int vMode_2, int vMode_3, int vMode_4, int vMode_5)
        {
            // Must run before getAudioPlan, since every builder computes start seconds from
            // vIntervalTime and vStartUpOrder, which this call rerolls.
            getBasics();
            // Newtonsoft turns the list into a JSON array with one object per ClsAudioPlan entry.
            return Newtonsoft.Json.JsonConvert.SerializeObject(getAudioPlan(vBigMode, vMode_1, vMode_2, vMode_3, vMode_4, vMode_5));
        }
        /// <summary>
        /// Draws every mode at random instead of taking it from the caller. Next(1, 3) returns 1 or
        /// 2, so each track gets Fixed or Change with even odds.
        /// </summary>
        public string GetAudioPlan(int vBigMode)
        {
            int vMode_1 = 0;
            int vMode_2 = 0;
            int vMode_3 = 0;
            int vMode_4 = 0;
            int vMode_5 = 0;
            int vMode_2_5 = 0;
            Random r = vSharedRandom;
            vMode_2_5 = r.Next(1, 3);
            vMode_1 = r.Next(1, 3);
            vMode_2 = vMode_2_5;
            vMode_3 = r.Next(1, 3);
            vMode_4 = r.Next(1, 3);
            // vMode_5 takes the same draw as vMode_2, so the guide and nature modes always agree
            // in this overload.
            vMode_5 = vMode_2_5;
            getBasics();
            return Newtonsoft.Json.JsonConvert.SerializeObject(getAudioPlan(vBigMode, vMode_1, vMode_2, vMode_3, vMode_4, vMode_5));
        }
        /// <summary>
        /// Rerolls the shared timing. vStartUpOrder holds a delay slot per track: nature and
        /// atmosphere get 0 and 1 in random order, brain waves and effects get 2 and 3, and the
        /// guide keeps 4, so no two tracks share a slot. Builders start a track at slot ×
        /// vIntervalTime. With interval 7 and order {3, 0, 1, 2, 4}, brain waves start at 21 s,
        /// nature at 0, atmosphere at 7, effects at 14 and the guide at 28 plus vIntervalTime_5.
        /// </summary>
        private void getBasics()
        {
            Random vM = vSharedRandom;

            // The upper bound is exclusive, so the interval is 5 to 10 seconds.
            vIntervalTime = vM.Next(5, 11);
            vStartUpOrder[0] = vM.Next(2, 4);
            // Takes whichever of 2 and 3 slot 0 did not, keeping brain waves and effects apart.
            vStartUpOrder[3] = (vStartUpOrder[0] == 2) ? 3 : 2;
            vStartUpOrder[1] = vM.Next(0, 2);
            // Likewise takes whichever of 0 and 1 slot 1 did not.
            vStartUpOrder[2] = (vStartUpOrder[1] != 0) ? 0 : 1;
            vStartUpOrder[4] = 4;
        }
        /// <summary>
        /// Runs the five track sections in a fixed order. The nature section must come before the
        /// guide section, because it leaves its mode and group index in static fields that the
        /// guide section reads to pick the matching guide group. Every pick comes from the one
        /// shared Random, so moving a section changes which values each pick receives.
        /// </summary>
        private static List<ClsAudioPlan> getAudioPlan(int vBigMode, int vMode_1, int vMode_2, int vMode_3, int vMode_4, int vMode_5)
        {
            List<ClsAudioPlan> vAudioPlan = new List<ClsAudioPlan>();

            Random vRandom = vSharedRandom;
            int vID = 0;
            string[] vBrainWaves = null;
            string[] vNatural = null;
            string[] vAtmosphere = null;
            string[] vSpecialEffects = null;
            string[] vGuideLanguage = null;
            string[] vGuideLanguage_Advance = null;

            int vMode = 0;
            // Must come before any pick below, because the tables are static and would otherwise
            // still hold the previous call's big mode, or be null on the first call. A vBigMode
            // other than 1 or 2 leaves them as they were.
            SetClipLists(vBigMode);

            //脑电波频率
            vMode = vMode_1;
            // Mode 1 takes one group from the Fixed table and mode 2 takes one from the Change
            // table. With any other mode, vBrainWaves stays null, and getBrainWaves never reads it
            // because its own switch skips that mode too.
            switch (vMode)
            {
                case 1:
                    vID = vRandom.Next(vBrainWavesFixed.Length);
                    vBrainWaves = vBrainWavesFixed[vID];
                    break;
                case 2:
                    vID = vRandom.Next(vBrainWavesChange.Length);
                    vBrainWaves = vBrainWavesChange[vID];
                    break;
            }
            vAudioPlan.AddRange(getBrainWaves(vBigMode, vMode, vBrainWaves));

            //自然之声
            vMode = vMode_2;
            // Recorded for the guide section, which switches on this value rather than on its own
            // mode.
            vMode_Natural_GuideLanguage = vMode;
            switch (vMode)
            {
                case 1:
                    vID = vRandom.Next(vNaturalFixed.Length);
                    // Kept so the guide section can take the guide group at the same index. The
                    // guide tables therefore need at least as many groups as the nature tables of
                    // the same mode, as in big mode 1, where both Fixed tables hold five groups
                    // and both Change tables hold two.
                    vNaturalID = vID;
                    vNatural = vNaturalFixed[vID];
                    break;
                case 2:
                    vID = vRandom.Next(vNaturalChange.Length);
                    vNaturalID = vID;
                    vNatural = vNaturalChange[vID];
                    break;
            }
            vAudioPlan.AddRange(getNatural(vBigMode, vMode, vNatural));

            //大气之声
            vMode = vMode_3;
            switch (vMode)
            {
                case 1:
                    vID = vRandom.Next(vAtmosphereFixed.Length);
                    vAtmosphere = vAtmosphereFixed[vID];
                    break;
                case 2:
                    vID = vRandom.Next(vAtmosphereChange.Length);
                    vAtmosphere = vAtmosphereChange[vID];
                    break;
            }
            vAudioPlan.AddRange(getAtmosphere(vBigMode, vMode, vAtmosphere));

            //声音特殊效果
            vMode = vMode_4;
            switch (vMode)
            {
                case 1:
                    vID = vRandom.Next(vSpecialEffectsFixed.Length);
                    vSpecialEffects = vSpecialEffectsFixed[vID];
                    break;
                case 2:
                    vID = vRandom.Next(vSpecialEffectsChange.Length);
                    vSpecialEffects = vSpecialEffectsChange[vID];
                    break;
            }
            vAudioPlan.AddRange(getSpecialEffects(vBigMode, vMode, vSpecialEffects));

            //引导语
            vMode = vMode_5;
            vMode = vMode_Natural_GuideLanguage;
            // Switches on the recorded nature mode, so Fixed nature pairs with a Fixed guide group
            // and Change with Change, each at the nature group's index.
            switch (vMode)
            {
                case 1:
                    vID = vNaturalID;
                    vGuideLanguage = vGuideLanguageFixed[vID];
                    // Both modes draw from the Advance_Fixed table. It holds one group in either
                    // big mode, so this index is always 0.
                    vID = vRandom.Next(vGuideLanguage_Advance_Fixed.Length);
                    vGuideLanguage_Advance = vGuideLanguage_Advance_Fixed[vID];
                    break;
                case 2:
                    vID = vNaturalID;
                    vGuideLanguage = vGuideLanguageChange[vID];
                    vID = vRandom.Next(vGuideLanguage_Advance_Fixed.Length);
                    vGuideLanguage_Advance = vGuideLanguage_Advance_Fixed[vID];
                    break;
            }
            vAudioPlan.AddRange(getGuideLanguage(vBigMode, vMode, vGuideLanguage, vGuideLanguage_Advance));

            return vAudioPlan;
        }
        /// <summary>
        /// Replaces every static clip table with the set for the given big mode. Each table is an
        /// array of groups, and each group is a list of .ogg file names. Builders take one random
        /// file from a Fixed group and play a Change group in order, except that atmosphere in mode
        /// 2 plays a random subset. In big mode 2 the three guide tables hold one empty group each;
        /// no file is read from them because getGuideLanguage adds nothing outside big mode 1.
        /// </summary>
        private static void SetClipLists(int vBigMode)
        {
            switch (vBigMode)
            {
                case 1:
                    vBrainWavesFixed = new string[][] {
               new string[] { "20ab11245fb843d3baadfd51c0033d04.ogg", "b4f62b3d429f47a88fbe8a4816c2efdf.ogg" },
               new string[] { "4d83f1ce30b1490d8dad1c5e8738a009.ogg", "fd1e9bf37f6d415285b4a66d8b4920cc.ogg" },
               new string[] { "6e4e79968c3a4af99f3483e92f6abdd0.ogg", "88ca8e5528ac461e9b8c78ce2f13dca7.ogg" },
            };
                    vBrainWavesChange = new string[][] {
               new string[] { "1f25e17ff25a476d8325443047a89c48.ogg", "ee3b5b3d27b94ab79a81d6235679ae0b.ogg", "5418f22b37534d0097fc08e75616c084.ogg", "428f00ca1bc341f98e50afcbf2133ac5.ogg", "b4f62b3d429f47a88fbe8a4816c2efdf.ogg", "20ab11245fb843d3baadfd51c0033d04.ogg", "b8b8656e711a475aad9a76b565dd9dbb.ogg", "761fc64026d54c84896e28024fe730f3.ogg", "b5a0f1d3ef3e4cd58770211b5f59c455.ogg" },
               new string[] { "929da83415de459fb2ad65d090e7b4f4.ogg", "c8654074d6544ee1865ee38e65c53d0f.ogg", "fd1e9bf37f6d415285b4a66d8b4920cc.ogg", "4d83f1ce30b1490d8dad1c5e8738a009.ogg", "5d0da7c0b34d455592cb4be4d7fe9ca2.ogg", "cd3361cf0b1e423ba36d68a52b7e839a.ogg", "062a43318ba34248b75c79b876764793.ogg" },
               new string[] { "57af1e366de140ec8f2aba2238b8e51e.ogg", "d4895675aec540698a6aeea9dfbba1b4.ogg", "88ca8e5528ac461e9b8c78ce2f13dca7.ogg", "6e4e79968c3a4af99f3483e92f6abdd0.ogg", "36d92590c5924ca4a1bd95e06c6e2e16.ogg", "474dadfbc0544383b27eb54daed3c15a.ogg", "2ce1fbf535e748d79e2c3a2034564c2f.ogg" },
            };
                    vNaturalFixed = new string[][] {
               new string[] { "dffd9a8c55de4614ad6eed218998504a.ogg" },
               new string[] { "ecc606279fa7401ab8bb65fbc7e74253.ogg" },
               new string[] { "c9829779ade64e25b4cff3402928bdf6.ogg" },

               new string[] { "083e88f8f7394a0daa91534de136eff6.ogg" },
               new string[] { "84bf67006ddc40ce9feca5321cf07979.ogg" }
            };
                    vNaturalChange = new string[][] {
               new string[] { "9d5e9046234c46fbbf67aac3cc6f0fd6.ogg", "083e88f8f7394a0daa91534de136eff6.ogg", "2cdfaa97380e4c9a829b86b4194e6b68.ogg" },
               new string[] { "9d5e9046234c46fbbf67aac3cc6f0fd6.ogg", "083e88f8f7394a0daa91534de136eff6.ogg", "a84cc489d3c14698858faf8abcda23e2.ogg" }
            };
                    vAtmosphereFixed = new string[][] {
               new string[] { "ef9b8e9cd2364800a6bbff66f30ebad9.ogg", "8c6f493943bd4e189694dc0e90acd93f.ogg", "5697a4d309734fe391550d5c6105c7e1.ogg", "69f99d373b5042589d25051a105d7313.ogg", "e441cd51fe004ed3bc2a124599556fa9.ogg", "e12ec5b3ff9d46beaaeb4720427a34c7.ogg", "e017d700b300465297fa21a679094d93.ogg" },
              };
                    vAtmosphereChange = new string[][] {
               new string[] { "ef9b8e9cd2364800a6bbff66f30ebad9.ogg", "8c6f493943bd4e189694dc0e90acd93f.ogg", "5697a4d309734fe391550d5c6105c7e1.ogg", "69f99d373b5042589d25051a105d7313.ogg", "e441cd51fe004ed3bc2a124599556fa9.ogg", "e12ec5b3ff9d46beaaeb4720427a34c7.ogg", "e017d700b300465297fa21a679094d93.ogg" },
            };
                    vSpecialEffectsFixed = new string[][] {
               new string[] { "1fc68174850a42e5bf4c05b019645653.ogg", "e1e931e435f34f93ac7697e7dfcbb8d3.ogg", "e9a877c201cd46d1a7575e870f79bdb3.ogg", "ddca94291ae44438a9d5c6bf5538d889.ogg" },
              };
                    vSpecialEffectsChange = new string[][] {
               new string[] { "1fc68174850a42e5bf4c05b019645653.ogg", "e9a877c201cd46d1a7575e870f79bdb3.ogg" },
               new string[] { "1fc68174850a42e5bf4c05b019645653.ogg", "ddca94291ae44438a9d5c6bf5538d889.ogg" },
               new string[] { "e1e931e435f34f93ac7697e7dfcbb8d3.ogg", "e9a877c201cd46d1a7575e870f79bdb3.ogg" },
               new string[] { "e1e931e435f34f93ac7697e7dfcbb8d3.ogg", "ddca94291ae44438a9d5c6bf5538d889.ogg" },
               new string[] { "e9a877c201cd46d1a7575e870f79bdb3.ogg", "1fc68174850a42e5bf4c05b019645653.ogg" },
               new string[] { "e9a877c201cd46d1a7575e870f79bdb3.ogg", "e1e931e435f34f93ac7697e7dfcbb8d3.ogg" },
               new string[] { "ddca94291ae44438a9d5c6bf5538d889.ogg", "1fc68174850a42e5bf4c05b019645653.ogg" },
               new string[] { "ddca94291ae44438a9d5c6bf5538d889.ogg", "e1e931e435f34f93ac7697e7dfcbb8d3.ogg" },
            };
                    // Indexed by the nature group index, so it needs at least as many groups as
                    // vNaturalFixed, which has five here.
                    vGuideLanguageFixed = new string[][] {
               new string[] { "3fbee2b5614d4a4daf70e166e253f42d.ogg" },
               new string[] { "e5f8373178134ae580261a7ebe7b03ab.ogg" },
               new string[] { "5346c4b255a34e278e5ca5b88fd43582.ogg" },
               new string[] { "980707bc97fc4e678bf078f6d18689ee.ogg" },
               new string[] { "4b41e442e167405998ec939894d73647.ogg" },
            };
                    // Paired with vNaturalChange by index in the same way, with two groups each.
                    vGuideLanguageChange = new string[][] {
               new string[] { "4b41e442e167405998ec939894d73647.ogg", "980707bc97fc4e678bf078f6d18689ee.ogg", "e5f8373178134ae580261a7ebe7b03ab.ogg" },
               new string[] { "4b41e442e167405998ec939894d73647.ogg", "980707bc97fc4e678bf078f6d18689ee.ogg", "e5f8373178134ae580261a7ebe7b03ab.ogg" },
            };
                    vGuideLanguage_Advance_Fixed = new string[][] {
               new string[] { "1c58d8943a984e3ca4306cef4e387410.ogg", "c3e8afaa54544cbd93cd638612d51769.ogg", "cad5b7bce5e34ff8867069416a6967e5.ogg", "6f6d5453d1264bb2ae444c9c21c23d03.ogg", "95ce50b05fb34e1daccda7156352762c.ogg", "c43ec2fc680046d2ba5f1cc2a4bc03d1.ogg" },
            };
                    break;
                case 2:
                    vBrainWavesFixed = new string[][] {
               new string[] { "5fee5da9182f43589123a5bc6c89f67f.ogg", "7aa4c3c47f0741e4852b44b33294ad58.ogg", "37a077de459b4f3e91f344c36bca1197.ogg" },
            };
                    vBrainWavesChange = new string[][] {
               new string[] { "5fee5da9182f43589123a5bc6c89f67f.ogg", "7aa4c3c47f0741e4852b44b33294ad58.ogg", "37a077de459b4f3e91f344c36bca1197.ogg" },
            };
                    vNaturalFixed = new string[][] {
               new string[] { "bdaff2ee694c4984a44715a24cc41e66.ogg", "a8e72f6aa36e496fbe69cde11323c56f.ogg" },
           };
                    vNaturalChange = new string[][] {
               new string[] { "bdaff2ee694c4984a44715a24cc41e66.ogg", "a8e72f6aa36e496fbe69cde11323c56f.ogg" },
           };
                    vAtmosphereFixed = new string[][] {
               new string[] { "7069403001e44913a6d6799edfa21a7a.ogg", "fabbd77750e647fb99755fdcaab8d1fb.ogg", "bfa139103762480a8959b10a5700d65d.ogg" },
              };
                    vAtmosphereChange = new string[][] {
               new string[] { "7069403001e44913a6d6799edfa21a7a.ogg", "fabbd77750e647fb99755fdcaab8d1fb.ogg", "bfa139103762480a8959b10a5700d65d.ogg" },
            };
                    vSpecialEffectsFixed = new string[][] {
               new string[] { "b15a46a995114c7d85916cffbffcb698.ogg", "ed4180a405c0409889dbfa9db8e02126.ogg" },
              };
                    vSpecialEffectsChange = new string[][] {
               new string[] { "b15a46a995114c7d85916cffbffcb698.ogg", "ed4180a405c0409889dbfa9db8e02126.ogg" },
            };
                    // One empty group is enough for the index-0 lookups in getAudioPlan. Picking a
                    // file from it would throw IndexOutOfRangeException, and no such pick happens
                    // in big mode 2.
                    vGuideLanguageFixed = new string[][] {
               new string[] { },
            };
                    vGuideLanguageChange = new string[][] {
               new string[] { },
            };
                    vGuideLanguage_Advance_Fixed = new string[][] {
               new string[] { },
            };
                    break;
            }

        }
        /// <summary>
        /// Builds the track-1 entries for one group. Start entries carry a file and a volume,
        /// followed by 30 volume steps, one per percent between vVolume_1 (80) and vVolume_2 (50).
        /// In big mode 1 the start volume is 0.80 and the steps fall from 0.79 to 0.50. In any
        /// other big mode it starts at 0.50 and the steps rise from 0.51 to 0.80.
        /// </summary>
        private static List<ClsAudioPlan> getBrainWaves(int vBigMode, int vMode, string[] vBrainWaves)
        {
            List<ClsAudioPlan> vAudioPlan = new List<ClsAudioPlan>();
            ClsAudioPlan vItem;

            Random r = vSharedRandom;
            //间隔时间
            int vIntervalSeconds = 1 * 60;//单位:秒
            int vDeepOut = 10 * 60;//渐弱 开始时间
            int vVolume_1 = 80;//最大音量 默认　80%
            int vVolume_2 = 50;//默认　50%
            int vChangeStep = 1;//渐变几率（大音量－－小音量）

            int iStep = 2;
            int vID;
            double vV = 0;

            switch (vMode)
            {
                case 1://固定
                    // A Fixed group yields one file picked at random from its list.
                    vID = r.Next(vBrainWaves.Length);
                    vItem = new ClsAudioPlan();
                    vItem.AudioTrack = 1;
                    // Starts at this track's delay slot: slot 3 with interval 7 gives 21 s.
                    vItem.PlanSeconds = vStartUpOrder[0] * vIntervalTime;
                    vItem.Operation = 1;
                    vItem.FileNameWithExtension = vBrainWaves[vID];
                    if (vBigMode == 1)
                    {
                        // Dividing by 100.0 keeps the fraction; the integer division 80 / 100
                        // would give 0.
                        vItem.Volume = vVolume_1 / 100.0;
                    }
                    else
                    {
                        vItem.Volume = vVolume_2 / 100.0;
                    }
                    vAudioPlan.Add(vItem);

                    //渐弱 遍历
                    for (int vIndex = 0; vIndex < (vVolume_1 - vVolume_2); vIndex++)
                    {
                        vItem = new ClsAudioPlan();
                        vItem.AudioTrack = 1;
                        // Steps are 120 s apart starting from vDeepOut: 600, 720, and so on to 600
                        // + 120 × 29 = 4080 s for the thirtieth.
                        vItem.PlanSeconds = vDeepOut + vIntervalSeconds * vIndex * 2;
                        vItem.Operation = 3;
                        vItem.FileNameWithExtension = "";
                        if (vBigMode == 1)
                        {
                            // vIndex + 1 makes the first step already one percent off the start
                            // volume, so the run ends exactly at the other bound, going from 79
                            // down to 50.
                            vV = (vVolume_1 - (vChangeStep * (vIndex + 1)));
                        }
                        else
                        {
                            vV = (vVolume_2 + (vChangeStep * (vIndex + 1)));
                        }
                        // vV is a double, so this division keeps the fraction; for example, 79
                        // gives 0.79.
                        vItem.Volume = vV / 100;
                        vAudioPlan.Add(vItem);
                    }
                    break;
                case 2:
                    // A Change group plays every file in order, one minute apart.
                    for (int vIndex = 0; vIndex < vBrainWaves.Length; vIndex++)
                    {
                        vItem = new ClsAudioPlan();
                        vItem.AudioTrack = 1;
                        // Slot 2, interval 5 and nine files give 10, 70, …, 490 s.
                        vItem.PlanSeconds = vIntervalSeconds * vIndex + vStartUpOrder[0] * vIntervalTime;
                        vItem.Operation = 1;
                        vItem.FileNameWithExtension = vBrainWaves[vIndex];
                        if (vBigMode == 1)
                        {
                            vItem.Volume = vVolume_1 / 100.0;
                        }
                        else
                        {
                            vItem.Volume = vVolume_2 / 100.0;
                        }
                        vAudioPlan.Add(vItem);
                    }

                    //渐弱 遍历
                    for (int vIndex = 0; vIndex < (vVolume_1 - vVolume_2); vIndex++)
                    {
                        vItem = new ClsAudioPlan();
                        vItem.AudioTrack = 1;
                        // In mode 2 the steps start after the files rather than at vDeepOut: nine
                        // files give 540, 660, and so on.
                        vItem.PlanSeconds = vIntervalSeconds * vBrainWaves.Length + vIntervalSeconds * vIndex * 2;
                        vItem.Operation = 3;
                        vItem.FileNameWithExtension = "";
                        if (vBigMode == 1)
                        {
                            vV = (vVolume_1 - (vChangeStep * (vIndex + 1)));
                        }
                        else
                        {
                            vV = (vVolume_2 + (vChangeStep * (vIndex + 1)));
                        }
                        vItem.Volume = vV / 100;
                        vAudioPlan.Add(vItem);
                    }
                    break;
            }
            return vAudioPlan;
        }
        /// <summary>
        /// Builds the track-2 entries in the same shape as getBrainWaves, but with delay slot 1 and
        /// volumes of 50% and 30%. That gives 20 volume steps: 0.49 down to 0.30 in big mode 1, and
        /// 0.31 up to 0.50 otherwise.
        /// </summary>
        private static List<ClsAudioPlan> getNatural(int vBigMode, int vMode, string[] vNatural)
        {
            List<ClsAudioPlan> vAudioPlan = new List<ClsAudioPlan>();
            ClsAudioPlan vItem;

            Random r = vSharedRandom;
            //间隔时间
            int vIntervalSeconds = 1 * 60;//单位:秒
            int vDeepOut = 10 * 60;//渐弱 开始时间
            int vVolume_1 = 50;//最大音量 默认　50%
            int vVolume_2 = 30;//默认　30%
            int vChangeStep = 1;//渐变几率（大音量－－小音量）

            int iStep = 2;
            int vID;
            double vV = 0;

            switch (vMode)
            {
                case 1:
                    vID = r.Next(vNatural.Length);
                    vItem = new ClsAudioPlan();
                    vItem.AudioTrack = 2;
                    vItem.PlanSeconds = vStartUpOrder[1] * vIntervalTime;
                    vItem.Operation = 1;
                    vItem.FileNameWithExtension = vNatural[vID];
                    if (vBigMode == 1)
                    {
                        vItem.Volume = vVolume_1 / 100.0;
                    }
                    else
                    {
                        vItem.Volume = vVolume_2 / 100.0;
                    }
                    vAudioPlan.Add(vItem);

                    //渐弱 遍历
                    for (int vIndex = 0; vIndex < (vVolume_1 - vVolume_2); vIndex++)
                    {
                        vItem = new ClsAudioPlan();
                        vItem.AudioTrack = 2;
                        vItem.PlanSeconds = vDeepOut + vIntervalSeconds * vIndex * 2;
                        vItem.Operation = 3;
                        vItem.FileNameWithExtension = "";
                        if (vBigMode == 1)
                        {
                            vV = (vVolume_1 - (vChangeStep * (vIndex + 1)));
                        }
                        else
                        {
                            vV = (vVolume_2 + (vChangeStep * (vIndex + 1)));
                        }
                        vItem.Volume = vV / 100;
                        vAudioPlan.Add(vItem);
                    }
                    break;
                case 2:
                    for (int vIndex = 0; vIndex < vNatural.Length; vIndex++)
                    {
                        vItem = new ClsAudioPlan();
                        vItem.AudioTrack = 2;
                        // Files are 60 × (iStep + 1) = 180 s apart, so three files with slot 1 and
                        // interval 7 start at 7, 187 and 367 s. getGuideLanguage times its later
                        // Change clips 10 s after these same points.
                        vItem.PlanSeconds = vIntervalSeconds * vIndex * (iStep + 1) + vStartUpOrder[1] * vIntervalTime;
                        vItem.Operation = 1;
                        vItem.FileNameWithExtension = vNatural[vIndex];
                        if (vBigMode == 1)
                        {
                            vItem.Volume = vVolume_1 / 100.0;
                        }
                        else
                        {
                            vItem.Volume = vVolume_2 / 100.0;
                        }
                        vAudioPlan.Add(vItem);
                    }

                    //渐弱 遍历
                    for (int vIndex = 0; vIndex < (vVolume_1 - vVolume_2); vIndex++)
                    {
                        vItem = new ClsAudioPlan();
                        vItem.AudioTrack = 2;
                        // Steps begin at 180 × file count, which is 540 s for three files, then
                        // come every 120 s up to 540 + 120 × 19 = 2820 s.
                        vItem.PlanSeconds = vIntervalSeconds * (iStep + 1) * vNatural.Length + vIntervalSeconds * vIndex * 2;
                        vItem.Operation = 3;
                        vItem.FileNameWithExtension = "";
                        if (vBigMode == 1)
                        {
                            vV = (vVolume_1 - (vChangeStep * (vIndex + 1)));
                        }
                        else
                        {
                            vV = (vVolume_2 + (vChangeStep * (vIndex + 1)));
                        }
                        vItem.Volume = vV / 100;
                        vAudioPlan.Add(vItem);
                    }
                    break;
            }
            return vAudioPlan;
        }
        /// <summary>
        /// Builds the track-3 entries with delay slot 2 and the 50%/30% volumes of getNatural. Mode
        /// 2 differs from the other builders: it plays a random subset of two to vCount distinct
        /// files from the group, in random order and 120 s apart.
        /// </summary>
        private static List<ClsAudioPlan> getAtmosphere(int vBigMode, int vMode, string[] vAtmosphere)
        {
            List<ClsAudioPlan> vAudioPlan = new List<ClsAudioPlan>();
            ClsAudioPlan vItem;

            Random r = vSharedRandom;
            //间隔时间
            int vIntervalSeconds = 1 * 60;//单位:秒
            int vDeepOut = 10 * 60;//渐弱 开始时间
            int vVolume_1 = 50;//最大音量 默认　50%
            int vVolume_2 = 30;//默认　30%
            int vChangeStep = 1;//渐变几率（大音量－－小音量）

            int iStep = 2;
            int vID;
            double vV = 0;
            int vCount = 4;
            int vStart = 2;

            switch (vMode)
            {
                case 1:
                    vID = r.Next(vAtmosphere.Length);
                    vItem = new ClsAudioPlan();
                    vItem.AudioTrack = 3;
                    vItem.PlanSeconds = vStartUpOrder[2] * vIntervalTime;
                    vItem.Operation = 1;
                    vItem.FileNameWithExtension = vAtmosphere[vID];
                    if (vBigMode == 1)
                    {
                        vItem.Volume = vVolume_1 / 100.0;
                    }
                    else {
                        vItem.Volume = vVolume_2 / 100.0;
                    }
                    vAudioPlan.Add(vItem);

                    //渐弱 遍历
                    for (int vIndex = 0; vIndex < (vVolume_1 - vVolume_2); vIndex++)
                    {
                        vItem = new ClsAudioPlan();
                        vItem.AudioTrack = 3;
                        vItem.PlanSeconds = vDeepOut + vIntervalSeconds * vIndex * 2;
                        vItem.Operation = 3;
                        vItem.FileNameWithExtension = "";
                        if (vBigMode == 1)
                        {
                            vV = (vVolume_1 - (vChangeStep * (vIndex + 1)));
                        }
                        else
                        {
                            vV = (vVolume_2 + (vChangeStep * (vIndex + 1)));
                        }
                        vItem.Volume = vV / 100;
                        vAudioPlan.Add(vItem);
                    }
                    break;
                case 2:
                    // The subset cannot exceed the group, so a three-file group caps vCount at 3.
                    if (vCount > vAtmosphere.Length)
                    {
                        vCount = vAtmosphere.Length;
                    }

                    List<int> vL = new List<int>();
                    for (int vIndex = 0; vIndex < vAtmosphere.Length; vIndex++)
                    {
                        vL.Add(vIndex);
                    }
                    List<int> vNewL = new List<int>();
                    foreach (int vItemk in vL)
                    {
                        // Inserting each index at a random position among Count + 1 builds a
                        // uniformly random order of all indices.
                        vNewL.Insert(r.Next(vNewL.Count + 1), vItemk);
                    }
                    // Next(2, vCount + 1) gives 2 to vCount, so the group needs at least two
                    // files. With one file this returns 2 and GetRange throws; with none, Next
                    // throws because its lower bound exceeds the upper.
                    vID = r.Next(vStart, vCount + 1);
                    List<int> vChosen = vNewL.GetRange(0, vID);
                    for (int vIndex = 0; vIndex < vChosen.Count; vIndex++)
                    {
                        vItem = new ClsAudioPlan();
                        vItem.AudioTrack = 3;
                        // Chosen files start 120 s apart: slot 1, interval 7 and three files give
                        // 7, 127 and 247 s.
                        vItem.PlanSeconds = vIntervalSeconds * vIndex * iStep + vStartUpOrder[2] * vIntervalTime;
                        vItem.Operation = 1;
                        vItem.FileNameWithExtension = vAtmosphere[vChosen[vIndex]];
                        if (vBigMode == 1)
                        {
                            vItem.Volume = vVolume_1 / 100.0;
                        }
                        else {
                            vItem.Volume = vVolume_2 / 100.0;
                        }
                        vAudioPlan.Add(vItem);
                    }

                    //渐弱 遍历
                    for (int vIndex = 0; vIndex < (vVolume_1 - vVolume_2); vIndex++)
                    {
                        vItem = new ClsAudioPlan();
                        vItem.AudioTrack = 3;
                        // Steps begin at 120 × chosen count, which is 360 s for three files, then
                        // come every 120 s.
                        vItem.PlanSeconds = vIntervalSeconds * iStep * vChosen.Count + vIntervalSeconds * vIndex * 2;
                        vItem.Operation = 3;
                        vItem.FileNameWithExtension = "";
                        if (vBigMode == 1)
                        {
                            vV = (vVolume_1 - (vChangeStep * (vIndex + 1)));
                        }
                        else
                        {
                            vV = (vVolume_2 + (vChangeStep * (vIndex + 1)));
                        }
                        vItem.Volume = vV / 100;
                        vAudioPlan.Add(vItem);
                    }
                    break;
            }
            return vAudioPlan;
        }
        /// <summary>
        /// Builds the track-4 entries with delay slot 3 and the 50%/30% volumes. Unlike the other
        /// builders, both modes start the volume steps at vDeepOut whatever the number of files.
        /// </summary>
        private static List<ClsAudioPlan> getSpecialEffects(int vBigMode, int vMode, string[] vSpecialEffects)
        {
            List<ClsAudioPlan> vAudioPlan = new List<ClsAudioPlan>();
            ClsAudioPlan vItem;
            Random r = vSharedRandom;
            //间隔时间
            int vIntervalSeconds = 1 * 60;//单位:秒
            int vDeepOut = 10 * 60;//渐弱 开始时间
            int vVolume_1 = 50;//最大音量 默认　50%
            int vVolume_2 = 30;//默认　30%
            int vChangeStep = 1;//渐变几率（大音量－－小音量）

            int vID;
            int vStep = 5;
            double vV = 0;
            switch (vMode)
            {
                case 1://固定
                    vID = r.Next(vSpecialEffects.Length);
                    vItem = new ClsAudioPlan();
                    vItem.AudioTrack = 4;
                    vItem.PlanSeconds = vStartUpOrder[3] * vIntervalTime;
                    vItem.Operation = 1;
                    vItem.FileNameWithExtension = vSpecialEffects[vID];
                    if (vBigMode == 1)
                    {
                        vItem.Volume = vVolume_1 / 100.0;
                    }
                    else {
                        vItem.Volume = vVolume_2 / 100.0;
                    }
                    vAudioPlan.Add(vItem);

                    //渐弱 遍历
                    for (int vIndex = 0; vIndex < (vVolume_1 - vVolume_2); vIndex++)
                    {
                        vItem = new ClsAudioPlan();
                        vItem.AudioTrack = 4;
                        vItem.PlanSeconds = vDeepOut + vIntervalSeconds * vIndex * 2;
                        vItem.Operation = 3;
                        vItem.FileNameWithExtension = "";
                        if (vBigMode == 1)
                        {
                            vV = (vVolume_1 - (vChangeStep * (vIndex + 1)));
                        }
                        else
                        {
                            vV = (vVolume_2 + (vChangeStep * (vIndex + 1)));
                        }
                        vItem.Volume = vV / 100;
                        vAudioPlan.Add(vItem);
                    }
                    break;
                case 2:
                    for (int vIndex = 0; vIndex < vSpecialEffects.Length; vIndex++)
                    {
                        vItem = new ClsAudioPlan();
                        vItem.AudioTrack = 4;
                        // Files are vStep × 60 = 300 s apart, so two files with slot 2 and
                        // interval 5 start at 10 and 310 s.
                        vItem.PlanSeconds = (vStep * 60) * vIndex + vStartUpOrder[3] * vIntervalTime;
                        vItem.Operation = 1;
                        vItem.FileNameWithExtension = vSpecialEffects[vIndex];
                        if (vBigMode == 1)
                        {
                            vItem.Volume = vVolume_1 / 100.0;
                        }
                        else {
                            vItem.Volume = vVolume_2 / 100.0;
                        }
                        vAudioPlan.Add(vItem);
                    }

                    //渐弱 遍历
                    for (int vIndex = 0; vIndex < (vVolume_1 - vVolume_2); vIndex++)
                    {
                        vItem = new ClsAudioPlan();
                        vItem.AudioTrack = 4;
                        // Uses the same 600, 720, … schedule as mode 1.
                        vItem.PlanSeconds = vDeepOut + vIntervalSeconds * vIndex * 2;
                        vItem.Operation = 3;
                        vItem.FileNameWithExtension = "";
                        if (vBigMode == 1)
                        {
                            vV = (vVolume_1 - (vChangeStep * (vIndex + 1)));
                        }
                        else
                        {
                            vV = (vVolume_2 + (vChangeStep * (vIndex + 1)));
                        }
                        vItem.Volume = vV / 100;
                        vAudioPlan.Add(vItem);
                    }
                    break;
            }
            return vAudioPlan;
        }
        /// <summary>
        /// Builds the track-5 entries only in big mode 1; any other big mode returns an empty list.
        /// It adds one advance clip, then one guide clip in mode 1 or the whole guide group in mode
        /// 2, all at volume 0.5 and with no volume steps.
        /// </summary>
        private static List<ClsAudioPlan> getGuideLanguage(int vBigMode, int vMode, string[] vGuideLanguage, string[] vGuideLanguage_Advance)
        {
            List<ClsAudioPlan> vAudioPlan = new List<ClsAudioPlan>();
            ClsAudioPlan vItem;
            Random r = vSharedRandom;
            //间隔时间
            int vIntervalSeconds = 1 * 60;//单位:秒
            int vDeepOut = 10 * 60;//渐弱 开始时间
            int vVolume_1 = 50;//最大音量 默认　50%
            int vVolume_2 = 30;//默认　30%
            int vChangeStep = 1;//渐变几率（大音量－－小音量）

            int vStep = 2;
            int vID;
            double vV = 0;

            if (vBigMode == 1)
            {
                vID = r.Next(vGuideLanguage_Advance.Length);
                vItem = new ClsAudioPlan();
                vItem.AudioTrack = 5;
                // The advance clip starts at slot 4 × interval plus vIntervalTime_5, so interval 7
                // gives 28 + 5 = 33 s.
                vItem.PlanSeconds = vStartUpOrder[4] * vIntervalTime + vIntervalTime_5;
                vItem.Operation = 1;
                vItem.FileNameWithExtension = vGuideLanguage_Advance[vID];
                vItem.Volume = vVolume_1 / 100.0;
                vAudioPlan.Add(vItem);
                switch (vMode)
                {
                    case 1:
                        vID = r.Next(vGuideLanguage.Length);
                        vItem = new ClsAudioPlan();
                        vItem.AudioTrack = 5;
                        // Starts one minute after the advance clip, which is 93 s in the same
                        // example.
                        vItem.PlanSeconds = vStartUpOrder[4] * vIntervalTime + vIntervalTime_5 + vIntervalSeconds;
                        vItem.Operation = 1;
                        vItem.FileNameWithExtension = vGuideLanguage[vID];
                        vItem.Volume = vVolume_1 / 100.0;
                        vAudioPlan.Add(vItem);
                        break;
                    case 2:
                        for (int vIndex = 0; vIndex < vGuideLanguage.Length; vIndex++)
                        {
                            vItem = new ClsAudioPlan();
                            vItem.AudioTrack = 5;
                            // The first clip follows the advance clip by a minute, as in mode 1.
                            // Later clips are anchored to the nature track instead, at 180 × index
                            // + nature slot × interval + 10. With nature slot 1 and interval 7
                            // they start at 197 and 377 s, which is 10 s after the nature Change
                            // files at 187 and 367 s.
                            if (vIndex == 0)
                                vItem.PlanSeconds = vIntervalSeconds * vIndex * (vStep + 1) + vStartUpOrder[4] * vIntervalTime + vIntervalTime_5 + vIntervalSeconds;
                            else
                                vItem.PlanSeconds = vIntervalSeconds * vIndex * (vStep + 1) + vStartUpOrder[1] * vIntervalTime + 10;
                            vItem.Operation = 1;
                            vItem.FileNameWithExtension = vGuideLanguage[vIndex];
                            vItem.Volume = vVolume_1 / 100.0;
                            vAudioPlan.Add(vItem);
                        }

                        break;
                }
            }
            return vAudioPlan;
        }
        /// <summary>
        /// Clip tables stay null until SetClipLists first runs, and each later run replaces them
        /// whole.
        /// </summary>
        private static string[][] vBrainWavesFixed = null;
        private static string[][] vBrainWavesChange = null;
        private static string[][] vNaturalFixed = null;
        private static string[][] vNaturalChange = null;
        private static string[][] vAtmosphereFixed = null;
        private static string[][] vAtmosphereChange = null;
        private static string[][] vSpecialEffectsFixed = null;
        private static string[][] vSpecialEffectsChange = null;
        private static string[][] vGuideLanguageFixed = null;
        private static string[][] vGuideLanguageChange = null;
        private static string[][] vGuideLanguage_Advance_Fixed = null;

        //播放时间间隔
        private static int vIntervalTime = 5;
        //启动延迟系数    启动次序(1：脑电波；2：自然之声；3：大气之声；4：声音特殊效果),差值，
        private static int[] vStartUpOrder = new int[] { 2, 1, 0, 3, 4 };
        //引导语启动延时
        private static int vIntervalTime_5 = 5;

        //随机数：共用一个，同一时刻新建的随机数种子相同
        private static Random vSharedRandom = new Random();

        //引导语与自然之声同步
        private static int vMode_Natural_GuideLanguage = 0;
        /// <summary>
        /// Group index of the last nature pick. The guide section uses it to index the guide Fixed
        /// or Change table, so the nature section must set it first.
        /// </summary>
        private static int vNaturalID = 0;
    }
    /// <summary>
    /// Parameterless callback type used for SleepContent's SleepChange_Event.
    /// </summary>
    internal delegate void Sleep_Change_Handle();
    /// <summary>
    /// Callback type whose handlers receive a SleepParameter.
    /// </summary>
    public delegate void Sleep_Handle(SleepParameter _return);
}
