/*
 * Tells, by reflection, which concrete action class a patch holds in one of its private fields,
 * looked up by field name. Each public method picks the field name and defers to one private
 * check.
 */
using System;
using System.Reflection;

namespace Cyravex.Undo
{
    public static class PatchReflectionHelper<TPatchValue, TLocation, TActionValue>
    {
        private struct FieldNames
        {
            public const string Action = "_action";
            public const string InverseAction = "_inverseAction";
            public const string ReplaceAction = "_replaceAction";
        }

        private static bool _IsActionOfType<TAction>(Patch<TPatchValue, TLocation, TActionValue> patch, string fieldName)
        {
            var type = typeof (TAction);
            // The lookup uses the patch's runtime type and only its non-public instance fields. A
            // missing field, a null value or a type without a full name all yield false.
            var fieldInfo = patch.GetType().GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Instance);
            if (null == fieldInfo)
            {
                return false;
            }

            var fieldValue = fieldInfo.GetValue(patch);
            if (null == fieldValue)
            {
                return false;
            }

            var fieldType = fieldValue.GetType();
            if (string.IsNullOrEmpty(fieldType.FullName))
            {
                return false;
            }

            // Only an exact full-name match counts, so an action derived from TAction returns
            // false. Example: a Patch built with InsertTextAction and RemoveTextAction gives true
            // for IsActionOfType<InsertTextAction> and false for
            // IsInverseActionOfType<InsertTextAction>.
            return fieldType.FullName.Equals(type.FullName);
        }

        // ReSharper disable MemberCanBePrivate.Global
        public static bool IsActionOfType<TAction>(Patch<TPatchValue, TLocation, TActionValue> patch) where TAction : IPatchAction<TPatchValue, TLocation, TActionValue>
        {
            return _IsActionOfType<TAction>(patch, FieldNames.Action);
        }

        public static bool IsInverseActionOfType<TAction>(Patch<TPatchValue, TLocation, TActionValue> patch) where TAction : IPatchAction<TPatchValue, TLocation, TActionValue>
        {
            return _IsActionOfType<TAction>(patch, FieldNames.InverseAction);
        }

        public static bool IsReplaceActionOfType<TAction>(Patch<TPatchValue, TLocation, TActionValue> patch) where TAction : IPatchReplaceAction<TPatchValue, TLocation, TActionValue>
        {
            return _IsActionOfType<TAction>(patch, FieldNames.ReplaceAction);
        }
        // ReSharper restore MemberCanBePrivate.Global
    }
}
