/*
 * Holds one named numeric parameter of a turning system, with its unit, and sends each change back
 * to that system. Setting Value rounds it, raises PropertyChanged and, when an owner is attached,
 * has the owner recompute dependent parameters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TurningSystems.Properties;

namespace TurningSystems.TSTypes;

[Serializable]
public class ParameterValue : INotifyPropertyChanged, IEqualityComparer<ParameterValue>, IEquatable<ParameterValue>
{
    private TurningSystem _turningSystem;

    private double _value;
    public double Max { get; set; }

    public double Min { get; set; }

    public double Increment { get; set; }

    public string Parameter { get; set; }

    public string Unit { get; set; }

    public double Value
    {
        get => _value;
        set
        {
            // Rounded to three decimals, so 1.23456 becomes 1.235. Min, Max and Increment are not
            // checked here.
            _value = Math.Round(value, 3);
            NotifyPropertyChanged("Value");
        }
    }

    public ParameterValue()
    {
    }

    /// <summary>
    /// The owner is stored before Value is set, so building a parameter already calls the owner's
    /// UpdateParameter.
    /// </summary>
    public ParameterValue(TurningSystem turningSystem, string parameter, double value, string unit, double min = double.MinValue, double max = double.MaxValue, double increment = 0.01)
    {
        _turningSystem = turningSystem;
        Parameter = parameter;
        Value = value;
        Min = min;
        Increment = increment;
        Max = max;
        Unit = unit;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        if (_turningSystem == null)
        {
            return;
        }

        _turningSystem.UpdateParameter(Parameter);
        _turningSystem.Lock = false;
    }

    public void SetTurningSystem(TurningSystem turningSystem)
    {
        _turningSystem = turningSystem;
    }

    /// <summary>
    /// Equality and hash code use only Parameter, so two values with the same name are equal
    /// whatever their numbers.
    /// </summary>
    public bool Equals(ParameterValue x, ParameterValue y)
    {
        return x.Parameter == y.Parameter;
    }

    public int GetHashCode(ParameterValue obj)
    {
        return obj.Parameter.GetHashCode();
    }

    public bool Equals(ParameterValue other)
    {
        return Equals(this, other);
    }
}
