<%@ Control Language="C#" Inherits="Welririx.Billing.SetupDelinquencyMS_DepositDemand" %>
<wx:Grid id="grdDepositCharge" DataSource="DelinquencyMSDepositCollection" KeyColumn="gcDepositKey" OnCreate="OnCreateDelinquencyMSDepositCharge" OnEdit="OnEditDelinquencyMSDepositCharge" OnDelete="OnDeleteDelinquencyMSDepositCharge">
  <wx:GridColumn id="gcDepositKey" DataField="DelinquencyMSDepositKey"/>
  <wx:GridColumn id="gcMilestone" DataField="Milestone.Code"/>
  <wx:GridColumn id="gcDepositCharge" DataField="DepositCharge.Code" OnLookup="OnSelectDepositCharge"/>
  <wx:GridColumn id="gcLineItemSetupKey" DataField="DepositCharge.LineItemSetupKey"/>
  <wx:GridColumn id="gdPerformOn" DataField="PerformOn"/>
  <wx:GridColumn id="gdDisplayOrder" DataField="DisplayOrder"/>
  <wx:GridColumn id="gcDepositConditionalFormula" DataField="ConditionFormula.HandlerDisplayName" OnLookup="OnConditionFormulaPopup"/>
  <wx:GridColumn id="gcHandlerKey" DataField="ConditionFormula.HandlerKey"/>
</wx:Grid>
