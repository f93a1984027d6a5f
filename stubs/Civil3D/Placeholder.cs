namespace Autodesk.Civil { }
