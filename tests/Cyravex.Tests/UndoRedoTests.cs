/*
 * Tests the undo/redo manager and the patch actions it replays. A group holds a root patch with
 * the start value and child patches that each carry a location, a value, an action and its
 * inverse. The tests apply each group with CallPatchActions before handing it to the manager,
 * which then runs the inverses on Undo and the actions again on Redo. The XML tests call the
 * actions directly, and the copy-patch test runs Action and InverseAction itself.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Cyravex.Graph;
using Cyravex.Undo;
using Xunit;

namespace Cyravex.Tests
{
    public class UndoRedoTests
    {
        /// <summary>A group whose single patch inserts <paramref name="text"/> at the front, already applied.</summary>
        private static PatchGroup<string> AppliedInsert(string start, string text, out Patch<string, int, string> patch)
        {
            // The root holds the string that later patches change. The child points to it with
            // location 0, the text, and the insert/remove pair.
            var root = new Patch<string, int, string>(start);
            patch = new Patch<string, int, string>(root, 0, text, new InsertTextAction(), new RemoveTextAction());
            var group = new PatchGroup<string>();
            group.AddPatches(new AbstractPatch<string>[] { root, patch });
            // The group reaches the caller already done, so a start of "lo" with "hel" already
            // reads "hello".
            group.CallPatchActions();
            return group;
        }

        [Fact]
        public void UndoAndRedo_RunTheInverseAndTheActionAgain()
        {
            var manager = new UndoRedoManager<PatchGroup<string>>();
            Patch<string, int, string> patch;
            manager.AddPatchGroup(AppliedInsert("lo", "hel", out patch));
            Assert.Equal("hello", patch.Value);

            // After undoing the only group there is nothing left to undo and one group to redo.
            manager.Undo();
            Assert.Equal("lo", patch.Value);
            Assert.False(manager.CanUndo);
            Assert.True(manager.CanRedo);

            manager.Redo();
            Assert.Equal("hello", patch.Value);
            Assert.True(manager.CanUndo);
        }

        [Fact]
        public void AddingAfterUndo_DropsRedo_AndTheMaximumTrimsTheOldest()
        {
            var manager = new UndoRedoManager<PatchGroup<string>>(2);
            Patch<string, int, string> first, third, fourth;
            manager.AddPatchGroup(AppliedInsert("a", "1", out first));
            manager.AddPatchGroup(AppliedInsert("d", "4", out fourth));
            manager.Undo();
            // Adding after an undo discards the undone "4" group, so Redo is no longer possible.
            manager.AddPatchGroup(AppliedInsert("c", "3", out third));
            Assert.False(manager.CanRedo);

            manager.AddPatchGroup(AppliedInsert("d", "4", out fourth));
            // The manager now holds the 3 and 4 inserts. Two undos restore "d" and "c", and the
            // third finds nothing to undo without throwing.
            manager.Undo();
            manager.Undo();
            manager.Undo();
            // Only two groups are kept, so the first insert is no longer undone.
            Assert.Equal("1a", first.Value);
            Assert.Equal("c", third.Value);
            Assert.Equal("d", fourth.Value);
            // A maximum of zero is refused with UndoRedoManagerException.
            Assert.Throws<UndoRedoManagerException>(() => manager.MaxPatchGroupCount = 0);
        }

        [Fact]
        public void ChangeOrRemoveXmlElement_ReturnsTheChangeThatRedoesIt()
        {
            var property = new XElement("value", "new");
            var patch = new Patch<XElement, string, string>(new XElement("root", property));
            var action = new ChangeOrRemoveXmlElementAction();
            Tuple<ActionType, XElement, string> redo, undo;

            // A Change sets the element's value to "old" and returns, through redo, a tuple that
            // would restore "new".
            action.Execute(patch, Tuple.Create(ActionType.Change, property, "old"), null, out redo);
            Assert.Equal("old", property.Value);

            // Running the returned tuple reverts the change, so the same action also serves as its
            // own undo.
            action.Execute(patch, redo, null, out undo);
            Assert.Equal("new", property.Value);
        }

        [Fact]
        public void CopyXElementChild_UndoRestoresEveryPropertyItWrote()
        {
            var root = new XElement("root",
                new XElement("sources", new XElement("s", new XAttribute("id", "a"), new XAttribute("color", "red")), new XElement("s", new XAttribute("id", "b"), new XAttribute("color", "blue"))),
                new XElement("targets",
                    new XElement("t", new XAttribute("id", "a"), new XElement("properties", XElementHelper.CreateProperty("color", "green"))),
                    new XElement("t", new XAttribute("id", "b"), new XElement("properties"))));
            var before = root.ToString();
            // Copies each source's color attribute into the properties of the target with the same
            // id. Target "a" already has green, which gets overwritten, and target "b" has no
            // color yet.
            var patch = new CopyXElementChildPatch<string, string>(new Patch<XElement, string, string>(root), "sources/s", "color", s => (string)s.Attribute("id"),
                "targets", "color", (t, id) => (string)t.Attribute("id") == id, new CopyXElementChildAction(), new RollbackXElementsChangesAction());

            patch.Action();
            Assert.Equal("red", XElementHelper.GetPropertyValue(root.Element("targets").Elements().First(), "color"));
            // The inverse must put back the overwritten value and remove the newly added property,
            // so the whole XML text matches the snapshot.
            patch.InverseAction();

            Assert.Equal(before, root.ToString());
        }
    }
}
