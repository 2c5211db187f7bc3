<%@ Control Language="C#" %>
<wx:EditBox id="ebNextMilestoneFormula" Binding="DelinquencyMilestone.NextMilestoneFormula.HandlerDisplayName" OnChange="OnFormulaModeTextChange" OnLookup="OnFormulaPopup"/>
