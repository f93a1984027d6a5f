using AutoCAD.Extensions.Runtime;
using AutoCAD.Extensions.UI.Runtime;
using Autodesk.AutoCAD.Runtime;

namespace C3D.EmbankmentHatches;

/// <summary>
/// Keeps the hatches linked to their edges in every document and erases a hatch's block definition
/// with its reference.
/// </summary>
public class EmbankmentHatchesAddIn : AutoCADAddin {

    static EmbankmentHatchesAddIn() {
        DocumentEventHandlers.Register(doc => new EmbankmentHatchesLinkManager(doc, Instance?.Logger));
    }

    public EmbankmentHatchesAddIn() : base(typeof(EmbankmentHatchesAddIn)) {
        Instance = this;
    }

    public static EmbankmentHatchesAddIn? Instance { get; private set; }

    public override void Initialize() {
        base.Initialize();
        Overrule.AddOverrule(EraseOverrule.Class, EraseOverrule.Instance, false);
        Overrule.Overruling = true;
    }

    public override void Terminate() {
        Overrule.RemoveOverrule(EraseOverrule.Class, EraseOverrule.Instance);
        base.Terminate();
    }
}
