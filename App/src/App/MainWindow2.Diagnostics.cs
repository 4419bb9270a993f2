namespace App
{
    public sealed partial class MainWindow2
    {
        public sealed partial class DiagnosticEntry
        {
            private readonly uint id;
            private double percentage;
            private System.ComponentModel.PropertyChangedEventHandler? propertyChanged;

            /// <summary>Stores the value and tells the bindings when it changed.</summary>
            private void SetField<T>(ref T field, T value, string propertyName)
            {
                if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(field, value))
                {
                    return;
                }
                field = value;
                propertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
