/*
 * Runs the GAEB import: the user picks an exchange file, it is read into a container, an import
 * view model is built and numbered into dotted positions, existing labels are loaded from the
 * drawing, and the import dialog is shown. Only when that dialog is confirmed are extended data
 * written to entities. Two further commands delete or create GAEB labels and extended data. They
 * wrap their work in a wait cursor and report failures in German error boxes instead of letting
 * exceptions escape.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Gaeb.Toolbox;
using GaebImport.Model.Helpers;
using GaebImport.Model.ViewModels;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace GaebImport.UI;

class GaebImport
{
    public static void Execute(IEnumerable<string> Phases)
    {
        // A null result means the file dialog was cancelled; the existence check ends the command
        // if the chosen file is no longer there.
        var File = BrowseGaebFile();
        if (File == null) return;
        if (File.Exists == false) return;

        // If the reader yields no container, the command ends without any message.
        var GaebContainer = GAEB.Read(File);
        if (GaebContainer == null) return;

        try
        {
            var importViewModel = new ImportViewModel(GaebContainer, Phases);
            // Positions are filled in before the dialog is shown, so the view model handed to it
            // already carries them.
            AssignPositions(importViewModel);
            GaebLabels.ImportLabelFromDwg();
            // ShowModalWindow returns a nullable bool; only an explicit true continues, while
            // false or null (window closed) skips the property assignment.
            var result = Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(new ImportDialog(importViewModel));
            if (result == true)
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // Failures while assigning properties are reported in their own error box;
                // the cursor is still reset in the finally block.
                try { GaebExtendedDataProperties.AssignProperties(importViewModel); }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Execute: Fehler beim Zuweisen der GAEB-ErweiterteDaten", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, "Execute: Fehler beim Lesen der Gaeb-Daten", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        finally
        {
            // The cursor is set back to the arrow even on paths where it was never switched to the
            // wait cursor.
            Mouse.OverrideCursor = Cursors.Arrow;
        }
    }

    /// <summary>
    /// Offers only files with the extensions X81 to X90. The chosen folder is stored in the user
    /// settings and saved, so the next browse opens there; if the stored folder no longer exists,
    /// the dialog's default folder is used. Returns null on cancel.
    /// </summary>
    protected static FileInfo BrowseGaebFile()
    {
        var openFileDialog = new OpenFileDialog();
        openFileDialog.Title = $"Importieren von ...";
        openFileDialog.Filter = "Gaeb Files (*.X81;*.X82;*.X83;*.X84;*.X85;*.X86;*.X87;*.X88;*.X89;*.X90)" + "|*.X81;*.X82;*.X83;*.X84;*.X85;*.X86;*.X87;*.X88;*.X89;*.X90";
        if (Directory.Exists(Properties.Settings.Default.InitailDirectoryOpenFile)) openFileDialog.InitialDirectory = Properties.Settings.Default.InitailDirectoryOpenFile;
        if (openFileDialog.ShowDialog() == true)
        {
            Properties.Settings.Default.InitailDirectoryOpenFile = Path.GetDirectoryName(openFileDialog.FileName);
            Properties.Settings.Default.Save();
            return new FileInfo(openFileDialog.FileName);
        }
        else return null;
    }

    /// <summary>
    /// Numbers the two category levels below each top-level entry; the top-level entries themselves
    /// and anything deeper than the second level get no position here. Example: Kat1 with RNoPart
    /// "01" gets "01", and a Kat2 below it with "02" gets "01.02".
    /// </summary>
    protected static void AssignPositions(ImportViewModel importViewModel)
    {
        foreach (var item in importViewModel.Categories)
        {
            foreach (var Kat1 in item.Categories)
            {
                Kat1.Position = Kat1.RNoPart;
                AssignPositionsToItems(Kat1, Kat1.Position, true);
                foreach (var Kat2 in Kat1.Categories)
                {
                    Kat2.Position = Kat1.Position + "." + Kat2.RNoPart;
                    AssignPositionsToItems(Kat2, Kat2.Position, false);
                }
            }
        }
    }


    /// <summary>
    /// Items directly in a main category get the placeholder ". .", so an item "0010" under "01"
    /// becomes "01. .0010". Under sub-category "01.02" it becomes "01.02.0010". Both forms have
    /// three dot-separated parts.
    /// </summary>
    protected static void AssignPositionsToItems(CategoryViewModel ItemCatogry, string LastPostion, bool IsMainCatogory)
    {
        if (ItemCatogry.ItemViewModels.Count == 0) return;
        foreach (var item in ItemCatogry.ItemViewModels)
        {
            if (IsMainCatogory) item.Position = LastPostion + ". ." + item.RNoPart;
            else item.Position = LastPostion + "." + item.RNoPart;
        }
    }

    /// <summary>
    /// Asks two separate yes/no questions. Each has its own try block, so answering no to the first
    /// or failing while deleting labels still leads to the question about the extended data.
    /// </summary>
    public static void ExecuteDeleteCommand()
    {
        Mouse.OverrideCursor = Cursors.Wait;

        try
        {
            MessageBoxResult messageBoxResult = MessageBox.Show("Möchten Sie GAEB-Beschriftungen löschen? ", "Achtung!", MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (messageBoxResult == MessageBoxResult.Yes) GaebLabels.DeleteLabels();
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, "ExecuteDeleteCommand: Fehler beim Löschen von GAEB-Beschriftungen", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        try
        {
            MessageBoxResult messageBoxResult = MessageBox.Show("Möchten Sie GAEB-ErweiterteDaten löschen? ", "Achtung!", MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (messageBoxResult == MessageBoxResult.Yes) GaebExtendedDataProperties.RemovePropertiesFromAllEntities();
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, "ExecuteDeleteCommand: Fehler beim Löschen von GAEB-ErweiterteDaten", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        Mouse.OverrideCursor = Cursors.Arrow;
    }

    /// <summary>
    /// Creates labels for every entity under a wait cursor; the finally block restores the arrow
    /// whether creation succeeds or fails.
    /// </summary>
    public static void ExecuteCreateCommand()
    {
        try
        {
            Mouse.OverrideCursor = Cursors.Wait;
            GaebLabels.CreateLabelsForAllEntities();

        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, "ExecuteCreateCommand: Fehler beim Erstellen von GAEB-Labels", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        finally
        {
            Mouse.OverrideCursor = Cursors.Arrow;
        }

    }

}
