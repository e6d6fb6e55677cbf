using System;
using System.Collections.Generic;
using System.Threading;
using Assets.Scripts.UI.Common;
using Core.Shared.GameLogic.Aspects.TrapAspects;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Match
{
    /// <summary>
    /// A pressure trap that arrives with a cooldown counts it down over its position in whole seconds, then says
    /// "Ready"; a cooldown of whole seconds waits zero seconds a step, which resumes on the next frame.
    /// </summary>
    public class PressureTrapCooldownTests
    {
        [Fact]
        public void TrapCooldownOfWholeSecondsCountsDownToReady()
        {
            TestWorld.Reset();
            var config = MatchWorld.ObjectConfig("Trap", ScriptableObject.CreateInstance<PressureTrapAspectConfig>());
            MatchWorld.Enter(config);

            var texts = UIBattleManager.Instance.TextManager;

            var shown = new List<string>();
            var labels = new Dictionary<Text, string>();
            void Record()
            {
                foreach (var label in texts.GetComponentsInChildren<Text>())
                {
                    if (labels.TryGetValue(label, out var was) ? was != label.text : label.text != "")
                    {
                        shown.Add(label.text);
                    }
                    labels[label] = label.text;
                }
            }
            // A frame loop that never resumes the countdown would hang: the trap arrives and the frames run on a thread of their own.
            var frames = new Thread(() =>
            {
                MatchWorld.Spawn(config, 62, 0, w =>
                {
                    w.Write(true);
                    w.Write(2f);
                    w.Write(false);
                });
                Record();
                for (var frame = 0; frame < 120; frame++)
                {
                    FrameLoop.RunFrame();
                    Record();
                }
            }) { IsBackground = true };
            frames.Start();
            Assert.True(frames.Join(TimeSpan.FromSeconds(20)));

            Assert.Equal(new[] { "2", "1", "0", "Ready" }, shown);
        }
    }
}
