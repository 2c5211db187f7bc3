<%@ Page Language="C#" %>
<wx:Tree id="trDelinquencySetupTree" OnExpand="OnExpandNode" OnClick="OnClickNode" OnContextMenu="OnContextMenuClick">
  <wx:Node id="Setup_0_0_0" Text="Delinquency Setups">
    <wx:MenuCommand Text="Create Delinquency Setup" ServerRuleParameter="Create Delinquency Setup"/>
  </wx:Node>
</wx:Tree>
<wx:UserControlContainer id="uccTypes"/>
