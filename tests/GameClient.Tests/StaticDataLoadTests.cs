/*
 * Copies the shipped Resources files into a test folder named Resources and converts their XML to
 * binary tables. The engine is then reset so loading starts from a new manager, as the game would.
 * Tests run the InitData coroutine through the frame loop for up to 500 frames. They check rows
 * from several converted tables, and check that one corrupted binary table stops the load and logs
 * a serialization exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using StaticData;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 출하된 XML을 임시 Resources 폴더에 복사해 에디터처럼 변환해 두고, 게임처럼 바이너리에서 읽는다.
    public class StaticDataLoadTests : EngineTest
    {
        /// <summary>
        /// The folder that holds the converted binary tables; BrokenTableStopsTheLoad overwrites
        /// one file here.
        /// </summary>
        readonly string binary;

        public StaticDataLoadTests()
        {
            // 변환기는 Application.dataPath + "/Resources/"에 쓰므로 폴더 이름이 Resources여야 한다.
            EngineHost.ResourcesFolder = Path.Combine(resources, "Resources");
            binary = Path.Combine(EngineHost.ResourcesFolder, StaticdataConstants.BINARY_STATICDATA_PATH);
            string shipped = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                // The relative path keeps the shipped subfolder layout under the new Resources
                // folder.
                string target = Path.Combine(EngineHost.ResourcesFolder, Path.GetRelativePath(shipped, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }

            StaticDataManager.Instance.ConvertXmlToBinary();
            // 변환기는 에디터의 일: 게임은 새 매니저로 시작한다.
            EngineHost.Reset();
        }

        // InitData를 엔진의 프레임 루프에서 돌린다. 남는 로그를 돌려준다.
        static List<string> RunInitData()
        {
            var log = new List<string>();
            Action<string> previous = EngineHost.Log;
            // Log lines are captured only for this load, and the finally block restores the
            // previous hook even if a frame throws.
            EngineHost.Log = line => log.Add(line);
            try
            {
                StaticDataManager manager = StaticDataManager.Instance;
                manager.StartCoroutine(manager.InitData());
                // Ends once isInitData is set; a load that never finishes uses all 500 frames.
                for (int frame = 0; frame < 500 && !manager.isInitData; frame++)
                    EngineHost.Frame();
            }
            finally
            {
                EngineHost.Log = previous;
            }
            return log;
        }

        [Fact]
        public void ConvertedTablesLoadToTheEndAndGiveTheirRows()
        {
            List<string> log = RunInitData();

            StaticDataManager data = StaticDataManager.Instance;
            Assert.True(data.isInitData, string.Join("\n", log));
            Assert.Equal(ItemData.ItemGrade.Rare, data.itemInfo["Test_Warrior_Avatar_Weapon"].Grade);
            Assert.Equal(105f, data.ClassInfo["Ripper"].BaseStatus.AttackPower);
            Assert.Equal(NpcData.NPCRankType.BOSS, data.npcInfo["RG01_St01_Boss1"].Rank);
            // 스테이지의 이펙트 미리 읽기 (StageBase.EffectPreload) 는 직업 표의 액티브 스킬마다 그 액션들을 읽는다
            Assert.Equal(new[] { "Skill01" }, data.skill["Ripper"]["Ripper_Skill01"].actionIdList);
        }

        [Fact]
        public void BrokenTableStopsTheLoad()
        {
            // Replaces the converted item table with text that isn't a table.
            File.WriteAllText(Path.Combine(binary, "ItemList_b.bytes"), "not a table");

            List<string> log = RunInitData();

            Assert.False(StaticDataManager.Instance.isInitData);
            Assert.Contains(log, line => line.StartsWith("[Exception]") && line.Contains("Serialization"));
        }
    }
}
