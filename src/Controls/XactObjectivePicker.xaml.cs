/*
 * Saves and restores which objective the combo box has selected, keyed by a session code, and
 * links that selection to a calibration provider. Setting SessionCode triggers LoadState, which
 * reads a JSON state file and restores the saved index. Each later selection change calls
 * SaveState to rewrite that file. Separately, CalibrationProvider's Objective is bound two-way to
 * the combo box's SelectedItem. Because Objective is the binding target, it follows the picker's
 * selection, and the picker follows changes made to Objective.
 */
using System.IO;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xact.Calculations;

namespace Xact.Controls;
/// <summary>
/// Interaction logic for XactObjectivePicker.xaml
/// </summary>
public partial class XactObjectivePicker : UserControl {
   /// <summary>
   /// The default is the empty string, so nothing is loaded or saved until a code is set. The
   /// change callback reloads state each time the code changes.
   /// </summary>
   public static readonly DependencyProperty SessionCodeProperty = DependencyProperty.Register(
     nameof(SessionCode), typeof(string), typeof(XactObjectivePicker), new PropertyMetadata("", SessionCodeChanged));

   public static readonly DependencyProperty CalibrationProviderProperty = DependencyProperty.Register(
     nameof(CalibrationProvider), typeof(CalibrationProvider), typeof(XactObjectivePicker),
     new PropertyMetadata(CalibrationProviderChanged));

   public XactObjectivePicker() {
      // Bindings in the markup that name no source resolve against this control's own properties.
      DataContext = this;
      InitializeComponent();
   }

   private void SaveState() {
      if ("" == SessionCode) {
         return;
      }

      // The state file name is the session code with a fixed suffix, resolved to a path by
      // XactFiles.StateFile; for example, code "A1" gives "A1ObjectivePicker.state.json". Any I/O
      // or serialization failure is silently ignored, so the file is simply left unwritten.
      try {
         // Create the object to be serialized
         XactObjectivePickerState state = new();
         state.ObjectiveComboBoxSelectedIndex = ObjectiveComboBox.SelectedIndex;

         // Serialize the object to JSON and write it to a file
         string stateFileName = XactFiles.StateFile(SessionCode + "ObjectivePicker.state.json");
         string jsonString = JsonSerializer.Serialize(state);
         using StreamWriter writer = new StreamWriter(stateFileName);
         writer.Write(jsonString);
      } catch {
      }
   }

   private void LoadState() {
      if ("" == SessionCode) {
         return;
      }

      // If the file is missing or unreadable, or the JSON yields null, the exception is swallowed
      // and the current selection stays as it is.
      try {
         string stateFileName = XactFiles.StateFile(SessionCode + "ObjectivePicker.state.json");
         using StreamReader reader = new StreamReader(stateFileName);
         string jsonString = reader.ReadToEnd();
         XactObjectivePickerState state = JsonSerializer.Deserialize<XactObjectivePickerState>(jsonString);
         // Only the index is restored, so which item it selects depends on the combo box's items
         // when this runs.
         ObjectiveComboBox.SelectedIndex = state.ObjectiveComboBoxSelectedIndex;
      } catch {
      }
   }

   /// <summary>
   /// State is only loaded here. Nothing is saved for the previous code, because saving happens
   /// only on selection changes.
   /// </summary>
   private static void SessionCodeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      (d as XactObjectivePicker).LoadState();
   }

   public string SessionCode {
      get => (string)GetValue(SessionCodeProperty);
      set => SetValue(SessionCodeProperty, value);
   }

   /// <summary>
   /// Only the index is persisted, and it defaults to 0 when absent from the JSON.
   /// </summary>
   public class XactObjectivePickerState {
      public int ObjectiveComboBoxSelectedIndex { get; set; } = 0;
   }

   /// <summary>
   /// This runs for every selection change, including changes pushed from
   /// CalibrationProvider.Objective through the binding.
   /// </summary>
   private void ObjectiveComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      SaveState();
   }

   /// <summary>
   /// The binding targets the new provider only. A previously bound provider is let go of, and a
   /// null new value gets no binding.
   /// </summary>
   private static void CalibrationProviderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      XactObjectivePicker self = d as XactObjectivePicker;

      if (e.OldValue is CalibrationProvider oldProvider)
         BindingOperations.ClearBinding(oldProvider, CalibrationProvider.ObjectiveProperty);
      if (self.CalibrationProvider == null)
         return;

      //Set binding for CalibrationProvider.Objective to XactObjectivePicker's ObjectiveComboBox.SelectedItem
      Binding binding = new();
      // The picker's combo box is the source and the provider is the target, so two-way mode lets
      // a change on either side update the other.
      binding.Source = self.ObjectiveComboBox;
      binding.Path = new PropertyPath(ComboBox.SelectedItemProperty);
      binding.Mode = BindingMode.TwoWay;
      BindingOperations.SetBinding(self.CalibrationProvider, CalibrationProvider.ObjectiveProperty, binding);
   }

   public CalibrationProvider CalibrationProvider {
      get => (CalibrationProvider)GetValue(CalibrationProviderProperty);
      set => SetValue(CalibrationProviderProperty, value);
   }
}
