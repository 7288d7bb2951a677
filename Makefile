LIBS = utopiat.Host Produire.Core Produire.WinControl utopiat.Control Produire.File Produire.WMP Produire.PGraphics
NAME = MID2BAR300a_original_new
RES = bin/$(NAME).PApplication.resources
SIGN = -keyfile:stubs/produire.snk -delaysign+
FLAGS = $(SIGN) -r:System.Windows.Forms

all: bin/$(NAME).exe

bin:
	mkdir -p bin

# The stand-in libraries (stubs/); the exe loads them from bin/ and from its resources.
bin/%.dll: stubs/Version.cs | bin
	mcs -target:library -out:$@ $(FLAGS) $(filter %.cs,$^)

bin/utopiat.Host.dll bin/Produire.Core.dll: FLAGS += -define:V01
bin/Produire.Core.dll: stubs/Core.cs
bin/Produire.WinControl.dll: stubs/WinControl.cs bin/Produire.Core.dll
bin/Produire.WinControl.dll: FLAGS += -r:bin/Produire.Core.dll
bin/Produire.WMP.dll: SIGN =

$(RES): $(LIBS:%=bin/%.dll)
	csharp -e 'var w = new System.Resources.ResourceWriter( "$@" ); foreach( var f in "$^".Split() ) w.AddResource( System.Reflection.AssemblyName.GetAssemblyName( f ).FullName, System.IO.File.ReadAllBytes( f ) ); w.Close();'

bin/$(NAME).exe: src/*.cs src/$(NAME).rdrx $(RES)
	mcs -target:winexe -out:$@ -r:System.Windows.Forms -r:bin/Produire.Core.dll $(filter %.cs,$^) \
		-resource:$(RES) -resource:src/$(NAME).rdrx,$(NAME).$(NAME).rdrx

test: all
	mcs -target:library -pkg:nunit -out:bin/Tests.dll tests/Tests.cs
	xvfb-run -a nunit-console -noshadow -noresult bin/Tests.dll

.PHONY: all test
