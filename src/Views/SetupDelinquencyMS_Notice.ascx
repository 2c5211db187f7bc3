<%@ Control Language="C#" %>
<wx:Grid id="grdMSNotice" DataSource="DelinquencyMSNoticeCollection" KeyColumn="gcMilestoneNoticeKey" OnCreate="OnCreateDelinquencyMsNotice" OnEdit="OnEditDelinquencyMsNotice" OnDelete="OnDeleteDelinquencyMSNotice">
  <wx:GridColumn id="gcMilestoneNoticeKey" DataField="MilestoneNoticeKey"/>
  <wx:GridColumn id="gcMilestone" DataField="Milestone.Code"/>
  <wx:GridColumn id="gcCorrespondenceProcessSetup" DataField="CorrespondenceProcessSetup.Name" OnLookup="OnCorrespondenceProcessSetupPopup"/>
  <wx:GridColumn id="gcCorrespondenceProcessSetupKey" DataField="CorrespondenceProcessSetup.CorrespondenceProcessSetupKey"/>
  <wx:GridColumn id="gdPerformOn" DataField="PerformOn"/>
  <wx:GridColumn id="gcDisplayOrder" DataField="DisplayOrder"/>
  <wx:GridColumn id="gcNoticeConditionFormula" DataField="ConditionFormula.HandlerDisplayName" OnLookup="OnConditionFormulaPopup"/>
  <wx:GridColumn id="gcHandlerKey" DataField="ConditionFormula.HandlerKey"/>
</wx:Grid>
