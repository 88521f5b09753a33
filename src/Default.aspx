<%@ Page Language="C#" Inherits="start_page" %>
