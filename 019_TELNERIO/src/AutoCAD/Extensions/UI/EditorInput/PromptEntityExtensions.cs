/*
 * Gives entity prompts a list-based alternative. GetEntityId passes another GetEntityId overload a
 * callback that lists the ids from getObjectIds in a small modal window and returns the one
 * clicked, or ObjectId<T>.Null when none is chosen.
 */
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace AutoCAD.Extensions.UI.EditorInput
{
    public static partial class PromptEntityExtensions
    {
        public static PromptEntityIdResult<T> GetEntityId<T>(this Editor ed, string message, Func<IEnumerable<ObjectId<T>>> getObjectIds, string displayMemberPath, params Type[] allowedTypes) where T : DBObject
        {
            // getObjectIds is called only when the callback runs, not when GetEntityId is called.
            return ed.GetEntityId(message, () => ShowSelectDialog(getObjectIds(), displayMemberPath), allowedTypes);
        }

        public static ObjectId<T> ShowSelectDialog<T>(IEnumerable<ObjectId<T>> items, string displayMemberPath) where T : DBObject
        {
            // The "Object." prefix makes each ObjectId<T> display a property of the object it
            // exposes; for example, "Name" becomes "Object.Name".
            ListBox alignmentsListBox = new ListBox()
            {
                ItemsSource = items,
                DisplayMemberPath = "Object." + displayMemberPath
            };

            return ShowSelectDialog<T>(alignmentsListBox);
        }

        public static ObjectId<T> ShowSelectDialog<T>(ListBox items) where T : DBObject
        {
            Window window = new Window()
            {
                Content = items,
                Height = 300,
                Title = "Please select an object",
                Width = 300,
            };

            // The first change of selection closes the window as confirmed, so a single click
            // picks the item.
            items.SelectionChanged += (s, e) => window.DialogResult = true;

            // Closing the window any other way leaves DialogResult not true, and the method
            // returns Null.
            if (Application.ShowModalWindow(window) == true)
            {
                // The cast requires the list to hold ObjectId<T> items.
                return (ObjectId<T>)items.SelectedItem;
            }

            return ObjectId<T>.Null;
        }
    }
}
