/*
 * Tests the Programm compiler and stepper. Compiled makes a fresh FMain folder, requires an empty
 * string from CompileProgramm (success) and resets the result, ready for Step. CycleLog stands in
 * for the cycle, logging each action and answering hidetext, activeinput and waitagree as a test
 * sets it. The tests cover the programm built from settings, the error text for faulty input, the
 * order of commands per Step, the holding commands and goto to a missing label.
 */
using System.Text.RegularExpressions;
using English.FileData;
using English.Types;
using Xunit;

namespace English.Tests
{
	public class ProgrammTests
	{
		static Programm Compiled(string text)
		{
			Programm pr = new FMain(TestDir.New()).pr;
			Assert.Equal("", pr.CompileProgramm(text, true));
			pr.Reset();
			return pr;
		}

		[Fact]
		public void NewFolderGetsTheVisualProgrammOfItsSettings()
		{
			FMain fm = new FMain(TestDir.New());
			Assert.Contains("init", fm.pr.GetProgramm());
			Assert.Contains("rndrec null", fm.pr.GetProgramm());

			// CycleMode 2 is the Russian-English mode (see SettingTests), so rus is played before
			// eng; CycleRnd false gives seqrec and CycleRepeat 2 gives two stat commands.
			fm.st.CycleMode = 2;
			fm.st.CycleRnd = false;
			fm.st.CycleRepeat = 2;
			fm.pr.CompileVisual();
			string text = fm.pr.GetProgramm();
			Assert.True(text.IndexOf("play rus normal") < text.IndexOf("play eng"));
			Assert.Contains("seqrec null", text);
			Assert.Equal(2, Regex.Matches(text, "stat;").Count);
		}

		[Fact]
		public void CompileProgrammReturnsTheFaultyCommand()
		{
			Programm pr = new FMain(TestDir.New()).pr;
			string before = pr.GetProgramm();
			// A missing init block yields this message instead of a command.
			Assert.Equal("обязательно должен присутствовать блок init{}", pr.CompileProgramm("programm{stat;}", true));
			// An unknown command comes back by itself; a bad argument or value comes back as the
			// whole command, as in the next two lines.
			Assert.Equal("fly", pr.CompileProgramm("init{stat;fly;}", true));
			Assert.Equal("set volume eng 5000", pr.CompileProgramm("init{set volume eng 5000;}", true));
			Assert.Equal("play fr normal null", pr.CompileProgramm("init{play fr normal null;}", true));
			// A failed compile leaves the previous programm text in place.
			Assert.Equal(before, pr.GetProgramm());

			// A comment is dropped, so the broken block in it is never compiled.
			string good = "#bad{fly;}\ninit{stat;\nmark m: ding;}";
			Assert.Equal("", pr.CompileProgramm(good, true));
			// The text is kept as given, comment included.
			Assert.Equal(good, pr.GetProgramm());
		}

		[Fact]
		public void StepRunsCommandsInOrderAndStopsAfterTheWaitingOnes()
		{
			// Trace: Step 1 runs set, stat and play and stops; Step 2 runs showtext and pause;
			// Step 3 runs ding, then goto jumps to mark here in next, skipping seqrec; Step 4 runs
			// stat, reaches the end and calls exit, returning false.
			Programm pr = Compiled("init{set volume eng 100;stat;play eng normal null;showtext eng rus null null;pause 2;ding;goto next:here;}" +
				"next{seqrec loop;mark here: stat;}");
			CycleLog c = new CycleLog();
			Assert.True(pr.Step(c));
			Assert.Equal(new[] { "set volume eng", "stat", "play eng normal" }, c.log);
			Assert.True(pr.Step(c));
			Assert.Equal(new[] { "showtext eng rus", "pause 2" }, c.log.GetRange(3, 2));
			Assert.True(pr.Step(c));
			Assert.Equal("ding", c.log[5]);
			Assert.False(pr.Step(c));
			Assert.Equal(new[] { "stat", "exit" }, c.log.GetRange(6, 2));
		}

		[Fact]
		public void HidetextAndActiveinputHoldOnFalseWaitagreeOnTrue()
		{
			string text = "init{hidetext 2;activeinput;waitagree null null;stat;}";
			Programm pr = Compiled(text);
			// Each holding answer stops its Step, so three Steps pass the three commands and stat
			// is still unrun.
			CycleLog held = new CycleLog { hide = false, active = false, wait = true };
			Assert.True(pr.Step(held));
			Assert.True(pr.Step(held));
			Assert.True(pr.Step(held));
			Assert.Equal(new[] { "hidetext", "activeinput", "waitagree" }, held.log);

			pr = Compiled(text);
			CycleLog free = new CycleLog();
			// With passing answers the whole programm runs in one Step and ends with exit.
			Assert.False(pr.Step(free));
			Assert.Equal(new[] { "hidetext", "activeinput", "waitagree", "stat", "exit" }, free.log);
		}

		[Fact]
		public void GotoAMissingLabelThrows()
		{
			Programm pr = Compiled("init{goto init:nowhere;}");
			// Compiling accepted the missing label; the CmdException comes only when goto runs.
			Assert.Throws<CmdException>(() => pr.Step(new CycleLog()));
		}
	}
}
