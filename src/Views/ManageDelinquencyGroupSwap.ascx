<%@ Control Language="C#" %>
<wx:EditBox id="ebGroupKey" Binding="DelinquencyGroup.Code"/>
<wx:EditBox id="ebEntrySchemeFormula" Binding="DelinquencyGroup.EntrySchemeFormula.HandlerDisplayName"/>
<wx:EditBox id="ebDisplayOrder" Binding="DelinquencyGroup.DisplayOrder"/>
