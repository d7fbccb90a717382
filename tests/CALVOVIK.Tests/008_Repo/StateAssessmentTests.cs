using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using BRARENEX.Bracelet.State;
using Xunit;
using static BRARENEX.Bracelet.State.StateParameter;

namespace CALVOVIK.Tests.StateAssessmentJob
{
    public class StateAssessmentTests
    {
        static InputParameter Tick(double heartRate, int shiYing = 2) => new InputParameter
        {
            HR = Enumerable.Repeat(heartRate, 10).ToList(),
            BM_New = Enumerable.Repeat(1.0, 50).ToList(),
            LFn = 55,
            ShiYingLevel = shiYing,
            Flow = 1,
        };

        static Output_State Next(BlockingCollection<Output_State> outputs)
        {
            Assert.True(outputs.TryTake(out var output, TimeSpan.FromSeconds(10)), "no State_Event");
            return output;
        }

        static (StateAssessment, BlockingCollection<Output_State>) Started(int mode = 1)
        {
            var assessment = new StateAssessment(new UserInfo { Age = 30, Mode = mode }, "", "CHS");
            var outputs = new BlockingCollection<Output_State>();
            assessment.State_Event += o => outputs.Add(o);
            assessment.Start();
            return (assessment, outputs);
        }

        [Fact]
        public void TicksBecomeStatesUntilDisposed()
        {
            var (assessment, outputs) = Started();
            bool failed = false;
            assessment.State_Event += o => { if (!failed) { failed = true; throw new InvalidOperationException("a subscriber's fault"); } };

            assessment.AddData(Tick(70));
            var output = Next(outputs);
            Assert.Equal(2, output.ShiYing_State_Level);
            Assert.Equal("适应性中", output.ShiYing_State);
            assessment.AddData(Tick(70));   // a handler that failed on the first tick stops none of the next
            Next(outputs);

            assessment.Dispose();
            assessment.AddData(Tick(70));
            Assert.False(outputs.TryTake(out _, TimeSpan.FromMilliseconds(300)));
        }

        [Fact]
        public void NoHeartRateInATickReportsTheBrokenConnection()
        {
            var (assessment, outputs) = Started();

            assessment.AddData(Tick(-1));

            Assert.Equal("连接断开", Next(outputs).Summary_Display);
            assessment.Dispose();
        }

        [Fact]
        public void ATickThatCannotBeAssessedRaisesNoState()
        {
            var (assessment, outputs) = Started();

            assessment.AddData(Tick(70, shiYing: 4));   // no such adaptation level

            Assert.False(outputs.TryTake(out _, TimeSpan.FromMilliseconds(300)));
            assessment.Dispose();
        }

        [Fact]
        public void WindowsAfterALateAdaptationAreAssessed()
        {
            var (assessment, outputs) = Started(mode: 2);
            Output_State output = null;
            var movements = new List<int>();

            for (int tick = 1; tick <= 24; tick++)
            {
                var data = Tick(70, tick < 15 ? 0 : 2);
                data.BM_New = Enumerable.Repeat(100.0, 50).ToList();
                data.VisualFatigue = 1;
                assessment.AddData(data);
                output = Next(outputs);
                movements.Add(output.Output_BM);
                if (tick == 19)
                    Assert.Equal("当前高度投入，伴随视觉疲劳", output.Summary_Broadcast);
            }

            Assert.Equal(4, output.BM_State_Level);                       // 连续中等动作
            Assert.Contains(4, movements);                                // and as the output movement when assessed
            Assert.Equal(1, output.Emotional_Changes_State_Level);        // 平静: no stress, anxiety or low mood
            Assert.Equal(1, output.Fatigue_State_2_Level);                // half the window visually fatigued
            Assert.Equal(0, output.Emotional_Disturbance_State_Level);    // no emotional stress at all
            assessment.Dispose();
        }

        [Fact]
        public void TheOlderAssessmentStopsWhenDisposed()
        {
            var assessment = new StateAssessment备份(new StateParameter备份.UserInfo { Age = 30, Mode = 1 });
            assessment.Start();
            assessment.Dispose();
        }
    }
}
