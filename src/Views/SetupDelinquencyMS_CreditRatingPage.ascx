<%@ Control Language="C#" Inherits="Welririx.Billing.SetupDelinquencyMS_CreditRatingPage" %>
<wx:Grid id="grdCreditRate" DataSource="DelinquencyMSCreditRateCollection" KeyColumn="gcMilestoneCreditRateKey" OnCreate="OnCreateDelinquencyMsCreditRating" OnEdit="OnEditDelinquencyMSCreditRating" OnDelete="OnDeleteDelinquencyMSCreditRating">
  <wx:GridColumn id="gcMilestoneCreditRateKey" DataField="DelinquencyMSCreditRateKey"/>
  <wx:GridColumn id="gcMileStoneKey" DataField="Milestone.Code"/>
  <wx:GridColumn id="gcCreditRatingPointCode" DataField="CreditRatingPointsCode.Code" OnLookup="OnCreditRatingCodePopupClick"/>
  <wx:GridColumn id="gdPerformOn" DataField="PerformOn"/>
  <wx:GridColumn id="gcDisplayOrder" DataField="DisplayOrder"/>
  <wx:GridColumn id="gcCreditRatingConditionalFormula" DataField="ConditionFormula.HandlerDisplayName" OnLookup="OnConditionFormulaPopup"/>
  <wx:GridColumn id="gcHandlerKey" DataField="ConditionFormula.HandlerKey"/>
  <wx:GridColumn id="gcRequestConditionalFormula"/>
  <wx:GridColumn id="gcAutoGenerate"/>
  <wx:GridColumn id="gdDisplayOrder"/>
</wx:Grid>
