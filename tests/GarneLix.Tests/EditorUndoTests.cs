/*
 * Tests build small one-event stories and drive RF's undo helpers directly: each story's saved
 * snapshot must come back only for that story, be used up by one load, and leave another story's
 * snapshot intact. A last test clears the signed-in user and expects the owner check to report the
 * project as not the user's.
 */
using GarneLix.Data;
using GarneLix.Root;
using Xunit;

namespace GarneLix.Tests
{
    /// <summary>The story editor's undo (one stack per story) and the owner check behind export and pack.</summary>
    [Collection("RV")]
    public class EditorUndoTests
    {
        private static DStory Story(int id, string text)
        {
            DStory s = new DStory(id, "s" + id);
            s.isHard = true;
            // The tests edit and compare the text in args[1] of this single event.
            s.events.Add(new DEvent { code = 110, args = new[] { "", text } });
            return s;
        }

        [Fact]
        public void UndoAfterSwitchingStory_RestoresThatStorysOwnSnapshot()
        {
            DStory a = Story(1, "a1");
            RF.RevokeSave(a);
            a.events[0].args[1] = "a2";
            DStory b = Story(2, "b1");
            RF.RevokeSave(b);

            // a is restored after b was saved, so a single shared snapshot slot would hand back
            // b's text here.
            a.Revoke(new DStory(RF.RevokeLoad(a)));

            Assert.Equal("a1", a.events[0].args[1]);
            // A second load of a yields null, so a snapshot serves one undo only.
            Assert.Null(RF.RevokeLoad(a));
            Assert.Equal("b1", new DStory(RF.RevokeLoad(b)).events[0].args[1]);
        }

        [Fact]
        public void WithoutASignedInUser_NoProjectIsTheUsersOwn()
        {
            RV.TUser = null;
            RV.NowProject = new DProject(null, 2) { owner = "7" };

            Assert.True(RF.NoSelfProject());
        }
    }
}
