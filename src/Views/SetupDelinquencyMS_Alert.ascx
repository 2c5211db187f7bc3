<%@ Control Language="C#" Inherits="Welririx.Billing.SetupDelinquencyMS_Alert" %>
<wx:Grid id="gridMSAlert" DataSource="DelinquencyMSAlertCollection" KeyColumn="gcMilestoneAlertKey" OnCreate="OnCreateDelinquencyMSAlert" OnEdit="OnEditDelinquencyMSAlert" OnDelete="OnDeleteDelinquencyMSAlert">
  <wx:GridColumn id="gcMilestoneAlertKey" DataField="MilestoneAlertKey"/>
  <wx:GridColumn id="gridColumn1" DataField="Milestone.Code"/>
  <wx:GridColumn id="gcAlertDefineKey" DataField="Alert.Code"/>
  <wx:GridColumn id="gcIncrement" DataField="IncrementResolution.Code"/>
  <wx:GridColumn id="gcDecrement" DataField="DecrementResolution.Code"/>
  <wx:GridColumn id="gcBelow" DataField="BelowResolution.Code"/>
  <wx:GridColumn id="gcFullPayment" DataField="PaidOffResolution.Code"/>
  <wx:GridColumn id="gcAdvancement"/>
  <wx:GridColumn id="gcAlertReason" DataField="Reason.Code"/>
  <wx:GridColumn id="gcApplyToAccount" DataField="ApplyToAccount"/>
  <wx:GridColumn id="gcApplyToAddress"/>
  <wx:GridColumn id="gcApplyToContact" DataField="ApplyToContact"/>
  <wx:GridColumn id="gdPerformOn" DataField="PerformOn"/>
  <wx:GridColumn id="gcDisplayorder" DataField="DisplayOrder"/>
  <wx:GridColumn id="gcAlertConditionFormula" DataField="ConditionFormula.HandlerDisplayName" OnLookup="OnConditionFormulaPopup"/>
  <wx:GridColumn id="gcHandlerKey" DataField="ConditionFormula.HandlerKey"/>
  <wx:GridColumn id="gcConditionFormula"/>
  <wx:GridColumn id="gcFormula"/>
  <wx:GridColumn id="gridColumn2"/>
  <wx:GridColumn id="gridColumn3"/>
</wx:Grid>
