<%@ Control Language="C#" %>
<wx:Grid id="grdServiceRequest" DataSource="DelinquencyMSServiceRequestCollection" KeyColumn="gcMilestoneServiceRequestKey" OnCreate="OnCreateDelinquencyMsServiceRequest" OnEdit="OnEditDelinquencyMSServiceRequest" OnDelete="OnDeleteDelinquencyMSServiceRequest">
  <wx:GridColumn id="gcMilestoneServiceRequestKey" DataField="MilestoneServiceRequestKey"/>
  <wx:GridColumn id="gcMilestone" DataField="Milestone.Code"/>
  <wx:GridColumn id="gcServiceRequestCode" DataField="ServiceRequest.RequestType" OnLookup="OnRequestTypePopup"/>
  <wx:GridColumn id="gcServiceRequestKey" DataField="ServiceRequest.RequestTypeKey"/>
  <wx:GridColumn id="gdPerformOn" DataField="PerformOn"/>
  <wx:GridColumn id="gdDisplayOrder" DataField="DisplayOrder"/>
  <wx:GridColumn id="gcAutoGenerate" DataField="AutoGenerate"/>
  <wx:GridColumn id="gcRequestConditionalFormula" DataField="ConditionFormula.HandlerDisplayName" OnLookup="OnConditionFormulaPopup"/>
  <wx:GridColumn id="gcHandlerKey" DataField="ConditionFormula.HandlerKey"/>
</wx:Grid>
