<%@ Control Language="C#" %>
<wx:EditBox id="ebCreditHistoryFormula" Binding="DelinquencyMilestone.CreditRatingPointsFormula.HandlerDisplayName" OnChange="OnFormulaModeTextChange" OnLookup="OnFormulaPopup"/>
