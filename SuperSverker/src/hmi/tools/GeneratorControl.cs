/*
 * Shows one generator channel as a row with an on/off image button and three numeric boxes for
 * amplitude, angle and frequency. Every state change goes through OnOnChanged. It enables each box
 * only when both that box's flag and On are true, shows panel1 only while On, and then raises
 * OnChanged. The constructor, the On and *Enabled setters and the button's CheckStateChanged
 * handler all call it, so box states follow any change to those properties.
 */
using System;
using System.Collections;   // ArrayList y SortedList
using System.ComponentModel; // Component, Categorías, Descripciones
using System.Windows.Forms; // Controles

namespace SuperSverker.hmi.tools {
  public partial class GeneratorControl :  System.Windows.Forms.UserControl{

    public ImageButton onCheckBox;
    public NumericBox amplitudeBox;
    public NumericBox angleBox;
    public NumericBox frequencyBox;
    private System.Windows.Forms.TextBox textBox1;
    private System.Windows.Forms.TextBox textBox2;
    private System.Windows.Forms.TextBox textBox3;
    private System.Windows.Forms.Panel panel1;

    private string unit = "";
    
    /// <summary>
    /// The designer leaves the button checked and all three flags start false, so after this call
    /// the boxes are disabled but panel1 is shown.
    /// </summary>
    public GeneratorControl() {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
      // Code added after InitializeComponent()
      this.OnOnChanged(EventArgs.Empty);
    }
    public string Label {
      get{ return this.onCheckBox.Text; }
      set{ this.onCheckBox.Text = value; }}
    public string Unit {
      get{ return unit; }
      set{
        unit = value;
        // Only amplitudeBox follows the unit; for example, Unit "V" gives the format "{0} V".
        this.amplitudeBox.Format = "{0} " + this.Unit;}}
    
    public event EventHandler OnChanged;

    public bool On {
      get{ return onCheckBox.Checked; }
      set{
        onCheckBox.Checked = value;
        this.OnOnChanged(EventArgs.Empty);}}
    protected void OnOnChanged(EventArgs e) {
      amplitudeBox.Enabled = this.AmplitudeEnabled && this.On;
      angleBox.Enabled = this.AngleEnabled && this.On;
      frequencyBox.Enabled = this.FrequencyEnabled && this.On;
      // panel1 spans x 63 to 438, the same strip as the three "----" text boxes, so hiding it
      // leaves those placeholders visible.
      this.panel1.Visible = this.On;
      if (this.OnChanged != null)
        OnChanged(this, e);}
    
    bool onOffEnabled = false;
    public bool OnOffEnabled {
      get{ return this.onOffEnabled;}
      // Unlike the other flags, this only toggles the button and does not call OnOnChanged.
      set{ this.onCheckBox.Enabled = this.onOffEnabled = value;}}
    bool amplitudeEnabled = false;
    public bool AmplitudeEnabled {
      get{ return this.amplitudeEnabled;}
      set{ 
        this.amplitudeEnabled = value;
        this.OnOnChanged(EventArgs.Empty);}}
    bool angleEnabled = false;
    public bool AngleEnabled {
      get{ return this.angleEnabled;}
      set{ 
        this.angleEnabled = value;
        this.OnOnChanged(EventArgs.Empty);}}
    bool frequencyEnabled = false;
    public bool FrequencyEnabled {
      get{ return this.frequencyEnabled;}
      set{ 
        this.frequencyEnabled = value;
        this.OnOnChanged(EventArgs.Empty);}}

    private void onCheckBox_CheckStateChanged(object sender, System.EventArgs e) {
      this.OnOnChanged(EventArgs.Empty);}
    /// <summary>
    /// Write-only; it sets the same value on all three boxes, regardless of On or the enabled
    /// flags.
    /// </summary>
    public bool Active {
      set{
        amplitudeBox.Active = angleBox.Active = frequencyBox.Active = value;}}
 }}
