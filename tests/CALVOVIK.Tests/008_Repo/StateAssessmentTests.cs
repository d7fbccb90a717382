using System;
using System.Collections.Concurrent;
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

        static (StateAssessment, BlockingCollection<Output_State>) Started()
        {
            var assessment = new StateAssessment(new UserInfo { Age = 30, Mode = 1 }, "", "CHS");
            var outputs = new BlockingCollection<Output_State>();
            assessment.State_Event += o => outputs.Add(o);
            assessment.Start();
            return (assessment, outputs);
        }

        [Fact]
        public void TicksBecomeStatesUntilDisposed()
        {
            var (assessment, outputs) = Started();

            assessment.AddData(Tick(70));
            var output = Next(outputs);
            Assert.Equal(2, output.ShiYing_State_Level);
            Assert.Equal("适应性中", output.ShiYing_State);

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
    }
}
