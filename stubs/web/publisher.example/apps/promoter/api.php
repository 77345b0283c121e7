{"more_apps_ad": ["com.example.moreapps"], "icon_ad": ["com.example.iconapp"]}
