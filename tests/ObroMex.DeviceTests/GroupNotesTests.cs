using Xunit;

namespace ObroMex.DeviceTests
{
    /// <summary>
    /// Group routine notes from the group list: add one for a group, edit it, remove its group, delete it.
    /// </summary>
    [Collection("phone")]
    public class GroupNotesTests
    {
        readonly PhoneFixture _phone;

        public GroupNotesTests(PhoneFixture phone)
        {
            _phone = phone;
        }

        [Fact]
        public void NoteIsAddedForAGroupEditedAndDeleted()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Open("Menu_GroupList");

            var output = _phone.Run("menu 1", "menu 1", "type txtNoteName Hoof check", "type groupsAutoComplete Hi", "tap groupsAutoComplete 0", "tap btnNoteApply", "screen");

            Assert.Contains("fragment NotesListView", output);
            Assert.Matches("row 0\\s+TextView \"Hoof check\"[^\\n]*\\n[^\\n]*\\n\\s+TextView \"High yield\"", output);

            // The note opens with its name, so its group is removed and saved without retyping it.
            Assert.Contains("@txtNoteName \"Hoof check\"", _phone.Run("tap notesList 0", "screen"));
            output = _phone.Run("tap btnRemoveNoteGroup", "tap btnNoteApply", "screen");

            Assert.Matches("row 0\\s+TextView \"Hoof check\"[^\\n]*\\n[^\\n]*\\n\\s+TextView \"Group_Notes\"", output);

            output = _phone.Run("tap notesList 0", "tap btnNoteDelete", "tap delete_dialog_yes_button", "screen");

            Assert.Contains("fragment NotesListView", output);
            Assert.DoesNotContain("Hoof check", output);
        }

        [Fact]
        public void NoteWithoutANameCannotBeSaved()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Open("Menu_GroupList");

            var output = _phone.Run("menu 1", "menu 1", "type groupsAutoComplete Hi", "tap groupsAutoComplete 0", "screen");

            Assert.Contains("fragment GroupRoutineNoteView", output);
            Assert.DoesNotContain("@btnNoteApply", output);
            _phone.Run("tap btnNoteClose");
        }
    }
}
