/*
 * Maintains the translated texts of a change-set graph, held as TranslatedTextElement targets
 * under a Texts root that carries the language. GetTextsRootElement allows at most one root and is
 * where saving and language changes start. AddTextsRoot creates the root, SaveChangedTexts merges
 * edited texts into it by TextProperty, and SetTextsLanguage keeps the root's Language and its
 * elements' LanguageCode in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Business.ProductDefinition.Extension.Structure;
using Cyravex;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Collections;

namespace Business.ProductDefinition.Extension.Helper
{
  public static class TextsHelper
  {
    public static void Add(IChangeSetGraph changeSetGraph, Texts texts,
      params TranslatedTextElement[] translatedTextElements)
    {
      if (changeSetGraph == null)
      {
        throw new ArgumentNullException("changeSetGraph");
      }

      if (null == texts)
      {
        throw new ArgumentNullException("texts");
      }

      // OfType drops null elements before the call to ChangeSetHelper.Add.
      ChangeSetHelper.Add(changeSetGraph, texts, translatedTextElements.OfType<Cyravex.Business.Model.IBusinessObject>().ToArray());
    }

    public static void Remove(IChangeSetGraph changeSetGraph, Texts texts,
      TranslatedTextElement translatedTextElement)
    {
      ChangeSetHelper.Remove(changeSetGraph, texts, translatedTextElement);
    }

    public static void AddTextsRoot(IChangeSetGraph changeSetGraph, string language)
    {
      if (changeSetGraph == null)
      {
        throw new ArgumentNullException("changeSetGraph");
      }

      // Checking first keeps the single-root rule, so a second call on the same graph throws.
      if (null != GetTextsRootElement(changeSetGraph))
      {
        throw new Exceptions.ChangeSetGraphException("TextsRoot already exist");
      }

      var texts = Factories.BusinessFactory.CreateTexts(language);

      ChangeSetHelper.AddChangeSetRoots(changeSetGraph, texts);
    }

    public static Texts GetTextsRootElement(IChangeSetGraph changeSetGraph)
    {
      var texts = ChangeSetHelper.GetChangeSetRoots<Texts>(changeSetGraph).ToList();

      // No roots gives null and one gives that root, while two or more throw, so every caller
      // relying on this method fails on a graph with duplicate roots.
      if (texts.Count > 1)
      {
        throw new Exceptions.ChangeSetGraphException("2 Texts Root Elements");
      }

      return texts.FirstOrDefault();
    }

    public static IEnumerable<TranslatedTextElement> GetTranslatedTextElements(IChangeSetGraph changeSetGraph,
      Func<TranslatedTextElement, bool> func)
    {
      // This walks every Texts root instead of going through GetTextsRootElement, applying the
      // filter to each root's elements.
      return ChangeSetHelper.GetChangeSetRoots<Texts>(changeSetGraph).SelectMany(text =>
        GetTranslatedTextElements(changeSetGraph, text).Where(func));
    }

    public static IEnumerable<TranslatedTextElement> GetTranslatedTextElements(IChangeSetGraph changeSetGraph,
      Texts texts)
    {
      return texts.GetOutgoingEdges().Select(edge => edge.Target).OfType<TranslatedTextElement>();
    }

    /// <summary>
    ///   saves all changed texts into graph
    ///   (deletes texts with empty translations if exist)
    /// </summary>
    public static void SaveChangedTexts(IChangeSetGraph changeSetGraph, params TranslatedTextElement[] changedTexts)
    {
      if (changeSetGraph == null)
      {
        throw new ArgumentNullException("changeSetGraph");
      }

      var textsRootelement = GetTextsRootElement(changeSetGraph);

      if (null == textsRootelement)
      {
        throw new Exceptions.ChangeSetGraphException("TextsRoot is not exist");
      }

      // The snapshot is taken before any change, so a text added in this call is not found by a
      // later entry with the same TextProperty.
      var translatedTextElements = GetTranslatedTextElements(changeSetGraph, textsRootelement).ToList();

      var deletedTexts = changedTexts.Where(changedText => string.IsNullOrEmpty(changedText.Translation));

      // An existing element is removed when any changed text with its TextProperty has a null or
      // empty translation; such an entry with no existing match is ignored.
      foreach (var deletedText in
        translatedTextElements.Where(
          oldText =>
          deletedTexts.Any(deletedText => deletedText.TextProperty == oldText.TextProperty)))
      {
        Remove(changeSetGraph, textsRootelement, deletedText);
      }

      // For existing {A: "x", B: "y"} and changes [A: "", B: "z", C: "w"], A is removed, B's
      // translation becomes "z", and C is added as a new element.
      foreach (var updatedText in changedTexts.Where(changedText => !string.IsNullOrEmpty(changedText.Translation)))
      {
        var existingText =
          translatedTextElements.FirstOrDefault(oldTextElement => oldTextElement.TextProperty == updatedText.TextProperty);

        if (null == existingText)
        {
          Add(changeSetGraph, textsRootelement, updatedText);
        }
        else
        {
          // Properties are assigned only when EqualsAllowNull reports a difference, so an
          // unchanged text is left untouched.
          if (!existingText.TextTargetType.EqualsAllowNull(updatedText.TextTargetType))
          {
            existingText.TextTargetType = updatedText.TextTargetType;
          }

          if (!existingText.Translation.EqualsAllowNull(updatedText.Translation))
          {
            existingText.Translation = updatedText.Translation;
          }
        }
      }
    }

    public static void SetTextsLanguage(IChangeSetGraph changeSetGraph, string newLanguage)
    {
      var textsRootElement = GetTextsRootElement(changeSetGraph);

      if (null == textsRootElement)
      {
        // With no root yet, a new one is created with the requested language and nothing else
        // changes.
        AddTextsRoot(changeSetGraph, newLanguage);
        return;
      }

      // A different language updates the root and then the LanguageCode of each element under it;
      // an equal language leaves everything as is.
      if (!textsRootElement.Language.Equals(newLanguage))
      {
        textsRootElement.Language = newLanguage;

        GetTranslatedTextElements(changeSetGraph, textsRootElement).ForEach(text => text.LanguageCode = newLanguage);
      }
    }
  }
}
