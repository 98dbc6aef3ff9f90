// Stand-in for the host program's view-model parameters (namespace FeatureGenerics.ViewModel):
// a named value with its range, status and message, and a container of such parameters.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace FeatureGenerics.ViewModel
{
    public enum ParameterStatus
    {
        Valid,
        Error
    }

    public class ParameterChangedEventArgs : EventArgs
    {
        public enum PropertyName
        {
            ValueProperty,
            StatusProperty
        }

        public ParameterChangedEventArgs(PropertyName property)
        {
            Property = property;
        }

        public PropertyName Property { get; }
    }

    /// <summary>
    /// One item of serialized view-model data; an item made of items lists them in ItemValues.
    /// </summary>
    public class SerializedFeatureItemData
    {
        public SerializedFeatureItemData(string name, string value, string unit, List<SerializedFeatureItemData> itemValues)
        {
            Name = name;
            Value = value;
            Unit = unit;
            ItemValues = itemValues ?? new List<SerializedFeatureItemData>();
        }

        public string Name { get; }

        public string Value { get; }

        public string Unit { get; }

        public List<SerializedFeatureItemData> ItemValues { get; }
    }

    public static class ViewModelUtility
    {
        /// <summary>
        /// Error with the first invalid parameter's message when any is invalid, else Valid.
        /// </summary>
        public static ParameterStatus GetCombinedStatus(List<Parameter> parameters, ref string message)
        {
            var invalid = parameters.FirstOrDefault(parameter => !parameter.IsValid);
            message = invalid == null ? string.Empty : invalid.StatusMessage;
            return invalid == null ? ParameterStatus.Valid : ParameterStatus.Error;
        }
    }

    public abstract class Parameter
    {
        protected ParameterStatus _status = ParameterStatus.Valid;

        protected string _message = string.Empty;

        protected Parameter(string name, string readableName)
        {
            Name = name;
            ReadableName = readableName;
        }

        public event EventHandler<ParameterChangedEventArgs> ParameterChanged;

        public string Name { get; }

        public string ReadableName { get; }

        public ParameterStatus Status
        {
            get => _status;
            set
            {
                if (_status != value)
                {
                    _status = value;
                    InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.StatusProperty);
                }
            }
        }

        public string StatusMessage
        {
            get => _message;
            set => _message = value;
        }

        public virtual bool IsValid => _status != ParameterStatus.Error;

        public abstract object Clone();

        public abstract void Clip();

        public abstract SerializedFeatureItemData Serialize();

        public abstract void Validate();

        public abstract void Copy(Parameter other);

        public abstract bool Equals(Parameter other);

        protected void InvokeParameterChanged(ParameterChangedEventArgs.PropertyName property)
        {
            ParameterChanged?.Invoke(this, new ParameterChangedEventArgs(property));
        }
    }

    /// <summary>
    /// A value that is valid between Min and Max.
    /// </summary>
    public class Parameter<T> : Parameter where T : IComparable<T>
    {
        private T _value;

        public Parameter(string name, string readableName) : base(name, readableName)
        {
        }

        public T Min { get; set; }

        public T Max { get; set; }

        public string Unit { get; set; } = string.Empty;

        public T Value
        {
            get => _value;
            set
            {
                if (!EqualityComparer<T>.Default.Equals(_value, value))
                {
                    _value = value;
                    InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.ValueProperty);
                }
            }
        }

        public override object Clone()
        {
            var clone = new Parameter<T>(Name, ReadableName) { Unit = Unit, _status = _status, _message = _message };
            clone.Copy(this);
            return clone;
        }

        public override void Clip()
        {
            if (Value.CompareTo(Min) < 0)
            {
                Value = Min;
            }
            else if (Value.CompareTo(Max) > 0)
            {
                Value = Max;
            }

            Validate();
        }

        public override SerializedFeatureItemData Serialize()
        {
            return new SerializedFeatureItemData(ReadableName, Convert.ToString(Value, CultureInfo.InvariantCulture), Unit, null);
        }

        public override void Validate()
        {
            var outOfRange = Value.CompareTo(Min) < 0 || Value.CompareTo(Max) > 0;
            _message = outOfRange
                ? string.Format(FeatureGenericStrings.ViewModel_ValueOutOfRange, ReadableName, Min, Max)
                : string.Empty;
            Status = outOfRange ? ParameterStatus.Error : ParameterStatus.Valid;
        }

        public override void Copy(Parameter other)
        {
            if (other is Parameter<T> castedOther)
            {
                Min = castedOther.Min;
                Max = castedOther.Max;
                Value = castedOther.Value;
            }
        }

        public override bool Equals(Parameter other)
        {
            return other is Parameter<T> castedOther && EqualityComparer<T>.Default.Equals(Value, castedOther.Value);
        }
    }

    public class ParameterList<T> : List<T> where T : Parameter
    {
    }

    /// <summary>
    /// A list of parameters that is valid when all of them are.
    /// </summary>
    public class ContainerParameter<T> : Parameter where T : Parameter
    {
        public ContainerParameter(string name, string readableName) : base(name, readableName)
        {
        }

        public ParameterList<T> Parameters { get; } = new ParameterList<T>();

        public override bool IsValid => Parameters.All(parameter => parameter.IsValid);

        public override object Clone()
        {
            var clone = new ContainerParameter<T>(Name, ReadableName) { _status = _status, _message = _message };
            clone.Copy(this);
            return clone;
        }

        public override void Clip()
        {
            Parameters.ForEach(parameter => parameter.Clip());
            _status = ViewModelUtility.GetCombinedStatus(new List<Parameter>(Parameters), ref _message);
        }

        public override SerializedFeatureItemData Serialize()
        {
            return new SerializedFeatureItemData(ReadableName, string.Empty, string.Empty,
                Parameters.Select(parameter => parameter.Serialize()).ToList());
        }

        public override void Validate()
        {
            Parameters.ForEach(parameter => parameter.Validate());
            _status = ViewModelUtility.GetCombinedStatus(new List<Parameter>(Parameters), ref _message);
        }

        /// <summary>
        /// Replaces the items with clones of the other container's.
        /// </summary>
        public override void Copy(Parameter other)
        {
            if (other is ContainerParameter<T> castedOther)
            {
                Parameters.Clear();
                Parameters.AddRange(castedOther.Parameters.Select(parameter => (T)parameter.Clone()));
            }
        }

        public override bool Equals(Parameter other)
        {
            return other is ContainerParameter<T> castedOther && Parameters.Count == castedOther.Parameters.Count &&
                   Parameters.Zip(castedOther.Parameters, (first, second) => first.Equals(second)).All(equal => equal);
        }
    }
}
