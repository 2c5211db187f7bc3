<%@ Control Language="C#" %>
<wx:Grid id="grdOneoffCharge" DataSource="DelinquencyMSOneoffChargeCollection" KeyColumn="gcOneoffChargeKey" OnCreate="OnCreateDelinquencyMsOneoffCharge" OnEdit="OnEditDelinquencyMSOneoffCharge" OnDelete="OnDeleteDelinquencyMSOneoffCharge">
  <wx:GridColumn id="gcOneoffChargeKey" DataField="DelinquencyMSOneoffChargeKey"/>
  <wx:GridColumn id="gcMilestone" DataField="Milestone.Code"/>
  <wx:GridColumn id="gcOneoffCharge" DataField="OneoffCharge.Code" OnLookup="OnSelectOneoffCharge"/>
  <wx:GridColumn id="gcLineItemSetupKey" DataField="OneoffCharge.LineItemSetupKey"/>
  <wx:GridColumn id="gdPerformOn" DataField="PerformOn"/>
  <wx:GridColumn id="gdDisplayOrder" DataField="DisplayOrder"/>
  <wx:GridColumn id="gcOneoffChargeConditionalFormula" DataField="ConditionFormula.HandlerDisplayName" OnLookup="OnConditionFormulaPopup"/>
  <wx:GridColumn id="gcHandlerKey" DataField="ConditionFormula.HandlerKey"/>
</wx:Grid>
