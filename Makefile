# make       builds the three parts, the Setting API example and the stand-ins of stubs/ into out/
# make test  builds everything, then runs the tests under an X display and a fresh Mono registry
OUT := $(CURDIR)/out
PROJECTS := 003_SonyPELVOVANUtilityEntertainment/src/SettingWizardMain.csproj \
	002_MisogiEXE/src/MisogiEXE/MisogiEXE.csproj \
	002_MisogiEXE/src/Sony/PELVOVAN/Utility/Entertainment/SettingWizard/SettingWizard.csproj \
	002_MisogiEXE/src/SettingWizardExample/SettingWizardExample.csproj
DOTNET := dotnet build -nologo -v q -clp:NoSummary

.PHONY: all stubs test clean

all: stubs
	for p in $(PROJECTS); do $(DOTNET) $$p || exit 1; done

stubs:
	mkdir -p $(OUT)
	gcc -shared -fPIC -O2 -o $(OUT)/libuser32.so stubs/user32.c -lX11
	cp $(OUT)/libuser32.so $(OUT)/libUser32.so
	gcc -shared -fPIC -O2 -o $(OUT)/libshell32.so stubs/shell32.c
	gcc -shared -fPIC -O2 -o $(OUT)/libVcmWrapper.so stubs/VcmWrapper.c
	mcs -nologo -out:$(OUT)/settingwizardsetup.exe stubs/settingwizardsetup.cs
	mcs -nologo -out:$(OUT)/reg.exe stubs/reg.cs

test: all
	set -e; export MONO_IOMAP=all LD_LIBRARY_PATH=$(OUT) MONO_REGISTRY_PATH=$$(mktemp -d); \
	if [ -z "$$DISPLAY" ]; then \
		Xvfb :97 -screen 0 1024x768x24 -nolisten tcp & XPID=$$!; export DISPLAY=:97; sleep 1; \
		trap 'kill $$XPID' EXIT; \
	fi; \
	dotnet test tests/Tests.csproj -nologo

clean:
	rm -rf $(OUT)
