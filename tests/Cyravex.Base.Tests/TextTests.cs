/*
 * Tests for text lookup. Undo and redo captions are built from the text ids stored in patch group
 * states. The text component reads the current culture on every call and turns enum values into
 * ids. The normalised text service prefixes an element's text id.
 */
using System;
using System.Globalization;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.ValueObjects.PatchGroups;
using Cyravex.Graph;
using Cyravex.Undo;
using Xunit;

namespace Cyravex.Base.Tests
{
    public class TextTests
    {
        private enum Color { Red }

        /// <summary>
        /// Builds a patch group whose state carries the given text id, from which the caption
        /// component reads its text.
        /// </summary>
        private static StatePatchGroup<object, PatchGroupState> Group(string textId)
        {
            return new StatePatchGroup<object, PatchGroupState> { State = new PatchGroupState { TextId = textId } };
        }

        [Fact]
        public void UndoRedoCaptions_FollowTheHistoryInTheCurrentCulture()
        {
            var service = new UndoRedoService();
            var captions = new UndoRedoTextAppComponent(service, Env.TextComponent());
            IPatchGroup changed = null;
            captions.CurrentPatchGroupChanged += group => changed = group;
            var create = Group("SGA.ModuleCreate");
            service.Manager.AddPatchGroup(create);
            service.Manager.AddPatchGroup(Group("SGA.ModuleMove"));

            // The undo caption is the text of the latest group, and with nothing undone the redo
            // caption is empty.
            Assert.Equal("Move module", captions.GetUndoText());
            Assert.Equal(string.Empty, captions.GetRedoText());

            service.Manager.Undo();
            // Undo makes the create group current and raises the changed event with it. The undone
            // move step becomes the redo caption.
            Assert.Same(create, changed);
            Assert.Equal("Insert module", captions.GetUndoText());
            Assert.Equal("Move module", captions.GetRedoText());
        }

        [Fact]
        public void Captions_AreEmptyWithoutStateOrTextId_AndTheHistoryKeepsTenSteps()
        {
            var service = new UndoRedoService();
            var captions = new UndoRedoTextAppComponent(service, Env.TextComponent());
            Assert.Equal(string.Empty, captions.GetTextFromPatchGroup(null));
            Assert.Equal(string.Empty, captions.GetTextFromPatchGroup(new StatePatchGroup<object, PatchGroupState>()));
            // No group, a group without a state, and a state without a text id all give an empty
            // caption.
            Assert.Equal(string.Empty, captions.GetTextFromPatchGroup(Group(null)));

            // Eleven steps are added but only ten can be undone, so the oldest step, Step0, is
            // dropped and the last redo caption is "Step1". These ids have no program text, so
            // they come back as they are.
            for (var i = 0; i < 11; i++)
            {
                service.Manager.AddPatchGroup(Group("Step" + i));
            }
            for (var i = 0; i < 10; i++)
            {
                service.Manager.Undo();
            }
            Assert.False(service.Manager.CanUndo);
            Assert.Equal("Step1", captions.GetRedoText());
        }

        [Fact]
        public void TextComponent_ReadsTheCultureOnEveryCall_AndBuildsEnumIds()
        {
            var texts = Env.TextComponent();
            CultureInfo changed = null;
            texts.TextChanged += culture => changed = culture;

            Assert.Equal("Catalog", texts.GetText("Catalog.Title"));
            // Switching the culture raises TextChanged with the new culture, and the same id then
            // returns the German text.
            Env.Locale.CurrentCulture = new CultureInfo("de");
            Assert.Equal("de", changed.Name);
            Assert.Equal("Katalog", texts.GetText("Catalog.Title"));

            // An id without a program text comes back as it is.
            Assert.Equal("Color_Red", texts.GetText(Color.Red));
            // By default the id joins the enum type and member name with an underscore, and a
            // separator passed as the second argument replaces it.
            Assert.Equal("Color.Red", texts.GetText(Color.Red, "."));
        }

        [Fact]
        public void NormalizedTextId_PrefixesTheTextIdOfTheElement()
        {
            var service = new NomalizedTextService();
            var element = new GraphElement();
            element.SetProperty(NomalizedTextService.PropertyKeyTextId, "Len");

            // The id is "ConfigurationWizard.", then the prefix, a dot and the element's text id.
            // Without a prefix the bare text id is returned, an element without a text id leaves a
            // trailing dot, and a null element gives an empty string.
            Assert.Equal("ConfigurationWizard.Opt.Len", service.GetCatTextId("Opt", element, null));
            Assert.Equal("Len", service.GetCatTextId(null, element, null));
            Assert.Equal("ConfigurationWizard.Opt.", service.GetCatTextId("Opt", new GraphElement(), null));
            Assert.Equal(string.Empty, service.GetCatTextId("Opt", null, null));
        }
    }
}
