/*
 * Plain data record for one impact: id, display name, icon sprite name, description text and type.
 */
using Net.Galreto.Warbots.Model;

using System;

public class ImpactDescription {
    public string Id;
    public string Name;
    public string Icon;
    public string Description;
    public ImpactType Type;
}
