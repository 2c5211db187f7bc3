<%@ Control Language="C#" Inherits="Welririx.Billing.SetupDelinquencyMS_OneoffPenalty" %>
<wx:Grid id="grdOneoffPenalty" DataSource="DelinquencyMSOneoffPenaltyCollection" KeyColumn="gcOneoffPenaltyKey" OnCreate="OnCreateDelinquencyMsOneoffPenalty" OnEdit="OnEditDelinquencyMSOneoffPenalty" OnDelete="OnDeleteDelinquencyMSOneoffPenalty">
  <wx:GridColumn id="gcOneoffPenaltyKey" DataField="DelinquencyMSOneoffPenaltyKey"/>
  <wx:GridColumn id="gcMilestone" DataField="Milestone.Code"/>
  <wx:GridColumn id="gcOneoffCharge" DataField="OneOffCharge.Code" OnLookup="OnSelectOneoffCharge"/>
  <wx:GridColumn id="gdPerformOn" DataField="PerformOn"/>
  <wx:GridColumn id="gdDisplayOrder" DataField="DisplayOrder"/>
  <wx:GridColumn id="gcOneoffPenaltyConditionalFormula" DataField="ConditionFormula.HandlerDisplayName" OnLookup="OnConditionFormulaPopup"/>
  <wx:GridColumn id="gcHandlerKey" DataField="ConditionFormula.HandlerKey"/>
</wx:Grid>
