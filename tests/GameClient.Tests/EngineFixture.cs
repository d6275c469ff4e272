/*
 * Gives each test a fresh engine and its own temporary resources folder, which is removed with its
 * contents on dispose.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameClient.Tests
{
    // 엔진 상태는 정적이므로 테스트마다 비우고, 리소스 폴더를 임시 폴더로 둔다.
    public abstract class EngineTest : IDisposable
    {
        protected readonly string resources;

        protected EngineTest()
        {
            EngineHost.Reset();
            // A GUID in the name keeps the folders of separate tests or runs apart.
            resources = Path.Combine(Path.GetTempPath(), "gameclient-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(resources);
            EngineHost.ResourcesFolder = resources;
        }

        public void Dispose()
        {
            EngineHost.Reset();
            Directory.Delete(resources, true);
        }
    }
}
